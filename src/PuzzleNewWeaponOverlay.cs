/*
 * Shows a newly obtained weapon using the unit overlay layout. The unit's image moves to a small
 * thumbnail, and the large image shows a texture chosen by weapon grade. The name and comment come
 * from localization keys built from weaponName plus "_name" or "_comment". WeaponName and
 * WeaponGrade are chained setters that need to run before Prepare, which reads both fields.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class PuzzleNewWeaponOverlay : PuzzleUnitOverlay
{
	public string weaponName;
	public int weaponGrade;
	protected UnityEngine.GameObject unit_image_small;
	protected UITexture unit_image_small_texture;
	protected UnityEngine.GameObject share;
	public PuzzleNewWeaponOverlay()
	{
	}

	public override void Awake()
	{
		PuzzleNewWeaponOverlay self = this;
		base.Awake();
		unit_image_small = self.GetChild("UnitImageSmall");
		unit_image_small_texture = unit_image_small.GetComponent<UITexture>();
		share = self.GetChild("Share");
		MenuMonoBehaviour.AsButton(share).clickHandler = share_click_handler;
	}

	public override void Prepare()
	{
		PuzzleNewWeaponOverlay self = this;
		base.Prepare();
		title.GetComponent<UILabel>().text = I18NModule._("NEW WEAPON");
		unit_name_label.text = self.weapon_name;
		// The order matters: the thumbnail copies the unit texture set up by base.Prepare before
		// the main image is replaced. Swapped, both would show the weapon. For example, grade 3
		// loads "menu/texture/weapon/weapon_3".
		unit_image_small_texture.mainTexture = unit_image_texture.mainTexture;
		unit_image_texture.mainTexture = MenuMonoBehaviour.LoadResource(new System.Text.StringBuilder().Append("menu/texture/weapon/weapon_").Append(weaponGrade).ToString()) as UnityEngine.Texture;
	}

	public string weapon_name {
		get {
			// For example, weaponName "sword" looks up the key "sword_name".
			return I18NModule._(new System.Text.StringBuilder().Append(weaponName).Append("_name").ToString());
		}
	}

	public override string comment {
		get {
			return I18NModule._(new System.Text.StringBuilder().Append(weaponName).Append("_comment").ToString());
		}
	}

	public override void show_children( bool animated )
	{
		PuzzleNewWeaponOverlay self = this;
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(unit_image_small, 0.4000000f, 1f), 0), 0.7000000f)), animated);
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.Delay(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(share, 0.4000000f, 1f), 0), 0.9000000f)), animated);
		// Only the label is changed here; unlike the new-god overlay, no custom click handler is
		// attached.
		self.show_close(animated, 0.8600000f).LabelText(I18NModule._("continue"));
	}

	public override void hide_children( bool animated )
	{
		PuzzleNewWeaponOverlay self = this;
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(unit_image_small, 0.3000000f, 0), 1f)), 0.0600000f), animated);
		MenuMonoBehaviour.Animate(MenuMonoBehaviour.Delay(MenuMonoBehaviour.EaseOutSine(MenuMonoBehaviour.FromA(MenuMonoBehaviour.TweenA(share, 0.3000000f, 0), 1f)), 0.0700000f), animated);
		self.hide_close(animated, 0.0500000f);
	}

	public void share_click_handler(  )
	{
		PuzzleNewWeaponOverlay self = this;
		// The share text uses the localized weapon name rather than a unit name.
		self.Share(I18NModule._("I got %0 in @playMUJO! #mujo", self.weapon_name));
	}

	public PuzzleNewWeaponOverlay WeaponName( string n )
	{
		weaponName = n;
		return this;
	}

	public PuzzleNewWeaponOverlay WeaponGrade( int g )
	{
		weaponGrade = g;
		return this;
	}

}
