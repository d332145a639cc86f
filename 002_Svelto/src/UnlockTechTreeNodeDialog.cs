/*
 * Confirmation dialog for unlocking a tech tree cube. It hands itself to the injected
 * TechTreeController once injection is done. The controller then opens it through one of the four
 * Display methods, which show the cube's sprite, name, tier and cost and set the two unlock
 * buttons and three messages to match the options offered. Button clicks arrive through Listen and
 * are passed back to the controller.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Communication.SignalChain;

public class UnlockTechTreeNodeDialog : MonoBehaviour, ControllerBase, IChainListener
{
	public GameObject unlockCancelButton;
	public UIButton unlockWithUberButton;
	public UIButton unlockWithTierTpButton;
	public GameObject chooseMessage;
	public GameObject oneOptionMessage;
	public GameObject insufficientTokensMessage;
	public UISprite confirmationDialogCubeSprite;
	public UILabel confirmationDialogTierLabel;
	public UILabel confirmationDialogTpCostLabel;
	public UILabel uberButtonTpCostLabel;
	public UILabel tierTechButtonTpCostLabel;
	public UILabel cubeTierLabel;
	public UILabel tierTechPointLabel;
	public UILabel confirmationDialogCubeName;

    [Inject]
    internal TechTreeController UnlockService
    {
        private get { return _confirmationServiceLocal; }
        set { _confirmationServiceLocal = value; }
    }

    private TechTreeController _confirmationServiceLocal;

    /// <summary>
    /// Only ButtonType messages matter; the value goes through Convert.ToInt32 because a generic T
    /// cannot be cast to the enum directly. Other button types fall through the switch and are
    /// ignored.
    /// </summary>
    public void Listen<T>(T message)
    {
        if (message is ButtonType)
        {
            ButtonType buttonType = (ButtonType)(System.Convert.ToInt32(message));

            switch (buttonType)
            {
                case ButtonType.UnlockNodeUberTp:
                    UnlockService.UnlockWithoutCost();
                    break;
                case ButtonType.UnlockNodeTierTp:
                    UnlockService.UnlockWithTierPoints();
                    break;
                case ButtonType.Cancel:
                    UnlockService.OnCancel();
                    break;
            }
        }
    }

    public void OnDependenciesInjected()
    {
        UnlockService.SetUnlockDialog(this);
    }

	/// <summary>
	/// Each Display variant sets both buttons and all three messages, so no state from the previous
	/// showing carries over.
	/// </summary>
	public void DisplayAllOptions(string cubeSpriteName, uint tier, uint tps, string cubeName)
	{
		Display(cubeSpriteName, tier, tps, cubeName);

		unlockWithUberButton.isEnabled = true;
		unlockWithTierTpButton.isEnabled = true;
		chooseMessage.SetActive(true);
		oneOptionMessage.SetActive(false);
		insufficientTokensMessage.SetActive(false);
	}
	
	public void DisplayUberPointsOptionOnly(string cubeSpriteName, uint tier, uint tps, string cubeName)
	{
        Display(cubeSpriteName, tier, tps, cubeName);

		unlockWithUberButton.isEnabled = true;
		unlockWithTierTpButton.isEnabled = false;
		chooseMessage.SetActive(false);
		oneOptionMessage.SetActive(true);
		insufficientTokensMessage.SetActive(false);
	}
	
	public void DisplayTierPointsOptionOnly(string cubeSpriteName, uint tier, uint tps, string cubeName)
	{
        Display(cubeSpriteName, tier, tps, cubeName);

		unlockWithUberButton.isEnabled = false;
		unlockWithTierTpButton.isEnabled = true;
		chooseMessage.SetActive(false);
		oneOptionMessage.SetActive(true);
		insufficientTokensMessage.SetActive(false);
	}
	
	/// <summary>
	/// Both unlock buttons are disabled here, leaving only cancel, and the insufficient-tokens
	/// message is the one shown.
	/// </summary>
	public void DisplayCancelOptionOnly(string cubeSpriteName, uint tier, uint tps, string cubeName)
	{
        Display(cubeSpriteName, tier, tps, cubeName);

		unlockWithUberButton.isEnabled = false;
		unlockWithTierTpButton.isEnabled = false;
		chooseMessage.SetActive(false);
		oneOptionMessage.SetActive(false);
		insufficientTokensMessage.SetActive(true);
	}

	/// <summary>
	/// Deactivates the whole GameObject; the next Display call activates it again.
	/// </summary>
	public void Hide()
	{
        this.gameObject.SetActive(false);
	}

    /// <summary>
    /// Activates the dialog before filling it. The tier number goes into three labels and the cost
    /// into three, so the dialog body and both buttons stay in step.
    /// </summary>
    private void Display(string spriteName, uint tierNumber, uint tpCost, string cubeName)
    {
		this.gameObject.SetActive(true);
		
		confirmationDialogCubeSprite.spriteName = spriteName;
		cubeTierLabel.text = tierNumber.ToString();
		confirmationDialogTierLabel.text = tierNumber.ToString();
		tierTechPointLabel.text = tierNumber.ToString();
		confirmationDialogTpCostLabel.text = tpCost.ToString();
		uberButtonTpCostLabel.text = tpCost.ToString();
		tierTechButtonTpCostLabel.text = tpCost.ToString();
		confirmationDialogCubeName.text = cubeName;
	}
}
