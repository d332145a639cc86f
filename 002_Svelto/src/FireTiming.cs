/*
 * Contract for a view that tracks weapon items and opened listeners and exposes its root object,
 * size, index within a total, progress value, and open and visible flags.
 */
using System;
using UnityEngine;

internal interface FireTiming {
    void AddOnOpened(Action listener);
    void RemoveOnOpened(Action listener);
    void AddItemListener(WeaponBase weapon);
    void RemoveItemListener(WeaponBase weapon);
    void SetCount(int count);
    bool ContainsItem(WeaponBase weapon);
    void Clear();
    void SetRoot(GameObject root);
    float GetWidth();
    float GetHeight();
    int GetIndex();
    int GetTotal();
    void SetProgress(float progress);
    float GetProgress();
    bool IsOpen();
    bool IsVisible();
}
