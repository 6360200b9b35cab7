/// <summary>
/// The settings dialog's credits: a header, the credits text and a close button.
/// </summary>
public class DialogCredits : Dialog
{
	public DialogCredits() : base("DialogCredits")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer spacer = AddContentSpacer(Defines.GUI_SPACING * 7);

		FLabelWrap text = new FLabelWrap("Font", TextManager.GetInstance().GetText("CREDITS_TEXT"), Futile.screen.width - Defines.GUI_SPACING * 16);
		text.color = Defines.TEXT_COLOR;
		spacer.AddChild(text);

		AddPanel(spacer, TextManager.GetInstance().GetText("CREDITS"));
	}
}
