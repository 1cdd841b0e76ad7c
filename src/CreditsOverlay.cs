/// <summary>
/// Lists the credits as one button per role, each labelled by a single localised string that holds
/// the role and the credited name on separate lines. Most buttons open a web page through Unity's
/// Application.OpenURL, while three have no click handler and act as plain rows. A close button is
/// placed in the footer.
/// </summary>
[System.Serializable]
public class CreditsOverlay : OverlayBase {
	public CreditsOverlay() {
	}
	public override void Prepare() {
		CreditsOverlay self = this;
		this.@add(self.make_button().LabelText(I18NModule._("Design\nTaro Yamada")).ClickHandler(delegate { this.open_design_link(); }));
		this.@add(self.make_button().LabelText(I18NModule._("Game Design\nHanako Tanaka")).ClickHandler(delegate { this.open_game_design_link(); }));
		this.@add(self.make_button().LabelText(I18NModule._("Main Programming\nIchiro Sato")).ClickHandler(delegate { this.open_main_programming_link(); }));
		this.@add(self.make_button().LabelText(I18NModule._("UI Programming / Animation\nJiro Kimura")).ClickHandler(delegate { this.open_ui_programming_link(); }));
		this.@add(self.make_button().LabelText(I18NModule._("Character Artwork\nExample Art House")).ClickHandler(delegate { this.open_artwork_link(); }));
		// Without a ClickHandler this button still renders like the others, but tapping it does
		// nothing.
		this.@add(self.make_button().LabelText(I18NModule._("Sound Design\nSaburo Ito")));
		this.@add(self.make_button().LabelText(I18NModule._("Programming Assistance\nKenta Mori")).ClickHandler(delegate { this.open_programming_assistance_link(); }));
		this.@add(self.make_button().LabelText(I18NModule._("Management\nYuki Ono")));
		this.@add(self.make_button().LabelText(I18NModule._("Developed by\nExample Works Co.")));
		self.footer(self.make_close());
	}
	/// <summary>
	/// Each link method is attached to exactly one button above and only hands a fixed address to
	/// the platform to open.
	/// </summary>
	public void open_design_link() {
		UnityEngine.Application.OpenURL("https://designer.example/");
	}
	public void open_game_design_link() {
		UnityEngine.Application.OpenURL("https://game-designer.example/");
	}
	public void open_main_programming_link() {
		UnityEngine.Application.OpenURL("https://programmer.example/");
	}
	public void open_ui_programming_link() {
		UnityEngine.Application.OpenURL("http://ui-programmer.example");
	}
	public void open_programming_assistance_link() {
		UnityEngine.Application.OpenURL("http://assistant.example/about");
	}
	public void open_artwork_link() {
		UnityEngine.Application.OpenURL("http://art-house.example/");
	}
}
