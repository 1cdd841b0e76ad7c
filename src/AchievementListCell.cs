/// <summary>
/// Shows one achievement record as a list row. Assigning a Hash, either through the achievement
/// property or the chained Achievement call, writes the "point" value into the lightning label and
/// picks the status text, icon sprite and row color from "is_achieved". It also uses "name" both as
/// the achieved icon's sprite name and as the localisation key for the title. Awake finds the child
/// widgets by name and then pushes the stored record through the setter again. The Color,
/// LabelColor, LabelText and Achievement methods each return the cell so setup calls can be
/// chained.
/// </summary>
[System.Serializable]
public class AchievementListCell : OverlayLabeledCell {
	protected Boo.Lang.Hash achievement_value;
	protected UILabel lightning_label;
	protected UILabel status_label;
	protected UISprite icon_sprite;
	public AchievementListCell() {
	}
	public Boo.Lang.Hash achievement {
		get {
			return (this.achievement_value);
		}
		set {
			this.achievement_value = value;
			// A null record changes no widget, so clearing the property leaves the row showing its
			// previous contents.
			if (this.achievement_value != null) {
				// The point value goes through a StringBuilder so a boxed int or any other type
				// becomes text, and that text fills %0 of the localised template; a point of 5
				// gives "+5".
				this.lightning_label.text = I18NModule._("+%0", new object[] { (new System.Text.StringBuilder().Append((((System.Collections.Hashtable)this.achievement_value))[(object)"point"]).ToString()) });
				this.status_label.text = ((bool)Boo.Lang.Runtime.RuntimeServices.ToBool((((System.Collections.Hashtable)this.achievement_value))[(object)"is_achieved"]) ? I18NModule._("complete") : I18NModule._("unachieved"));
				UISprite sprite = this.icon_sprite;
				object sprite_name = (Boo.Lang.Runtime.RuntimeServices.ToBool((((System.Collections.Hashtable)this.achievement_value))[(object)"is_achieved"]) ? ((((System.Collections.Hashtable)this.achievement_value))[(object)"name"]) : "unachieve");
				if (!(sprite_name is string)) {
					sprite_name = ((string)Boo.Lang.Runtime.RuntimeServices.Coerce(sprite_name, typeof(string)));
				}
				sprite.spriteName = ((string)sprite_name);
				this.Color(((uint)(checked((uint)(Boo.Lang.Runtime.RuntimeServices.ToBool((((System.Collections.Hashtable)this.achievement_value))[(object)"is_achieved"]) ? 15658734 : 4890791)))));
				object name = (((System.Collections.Hashtable)this.achievement_value))[(object)"name"];
				if (!(name is string)) {
					name = ((string)Boo.Lang.Runtime.RuntimeServices.Coerce(name, typeof(string)));
				}
				this.LabelText(I18NModule._(((string)name)));
			}
		}
	}
	public override void Awake() {
		AchievementListCell self = this;
		base.Awake();
		this.lightning_label = self.GetChild("Lightning").GetComponent<UILabel>();
		this.status_label = self.GetChild("Status").GetComponent<UILabel>();
		this.icon_sprite = self.GetChild("Icon").GetComponent<UISprite>();
		self.LabelColor(20595);
		// Running the setter again with the current value redraws the row now that the labels and
		// sprite have been found.
		self.Achievement(self.achievement);
	}
	public AchievementListCell Color(uint c) {
		AchievementListCell self = this;
		self.color = c;
		return this;
	}
	public AchievementListCell LabelColor(uint c) {
		AchievementListCell self = this;
		self.labelColor = c;
		return this;
	}
	public AchievementListCell LabelText(string t) {
		AchievementListCell self = this;
		self.labelText = t;
		return this;
	}
	public AchievementListCell Achievement(Boo.Lang.Hash a) {
		AchievementListCell self = this;
		self.achievement = a;
		return this;
	}
}
