/// <summary>
/// The settings dialog's credits: a header, the credits text and a close button.
/// </summary>
public class DialogCredits : Dialog
{
	public DialogCredits() : base("DialogCredits")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;

		FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
		spacer.marginTop = Defines.GUI_SPACING * 2f;
		spacer.marginBottom = Defines.GUI_SPACING * 3f;
		spacer.marginLeft = Defines.GUI_SPACING * 7;
		spacer.marginRight = Defines.GUI_SPACING * 7;
		AddChild(spacer);

		FLabelShadow header = Effects.CreateHeader(TextManager.GetInstance().GetText("CREDITS"));
		spacer.AddStaticChild(header);

		FLabelWrap text = new FLabelWrap("Font", TextManager.GetInstance().GetText("CREDITS_TEXT"), Futile.screen.width - Defines.GUI_SPACING * 16);
		text.color = Defines.TEXT_COLOR;
		spacer.AddChild(text);

		spacer.UpdatePositions();

		AddPanel(spacer, header);
	}
}
