/*
 * Where the HUD's chat widget registers itself once injected, for those that drive it.
 */
internal interface IHUDChatWidget
{
	void RegisterChatWidget(HUDChatWidget widget);
}
