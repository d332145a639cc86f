/*
 * The robot's health bar in the garage: it registers itself with the AutoRepairModel on Start and
 * holds the current and maximum health; repairs add to the current health, up to the maximum.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class MothershipHealthBarView : MonoBehaviour
{
    internal int health;
    internal int maxHealth;

    [Inject]
    internal AutoRepairModel Repairs { private get; set; }

    void Start()
    {
        Repairs.SetHealthBarView(this);
    }

    public void InitializeValues(int currentHealth, int maximumHealth)
    {
        health = currentHealth;
        maxHealth = maximumHealth;
    }

    public void AddHealth(int amount)
    {
        health = Mathf.Min(health + amount, maxHealth);
    }
}
