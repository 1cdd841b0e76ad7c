/*
 * Builds the extras menu overlay. Prepare adds a version header, navigation buttons, two sound
 * switches and, in debug builds, tool buttons, then syncs the switches with the player's mute
 * flags. Most navigation handlers close this overlay and present the next one by name through
 * Invoke after 0.25 seconds. Ranking, the achievements UI and credits open at once without
 * closing. Help appears only if the unlocked stages supplied story images.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class ExtraOverlay : OverlayBase {
	/// <summary>
	/// Filled in Prepare and read by help_click_handler, so Prepare must run before Help is
	/// clicked.
	/// </summary>
	protected List story_images;
	protected OverlaySwitchCell se_switch;
	protected OverlaySwitchCell bgm_switch;
	public ExtraOverlay() {
	}
	public override void Prepare() {
		this.header(this.make_label(I18NModule._("MUJO v%0", ((object)App.clientVersion))));
		this.story_images = new List();
		// Covers stages up to and including Player.stage, capped by the master list length. With
		// stage 2 and 10 master stages, count is 3. With stage 12, count is 10.
		int count = Mathf.Min((checked(Player.stage + 1)), ((System.Collections.ICollection)GameEnv.masterStages).Count);
		for (int i = 0; i < count; i++) {
			Hash stage = ((Hash)((Boo.Lang.List<object>)GameEnv.masterStages)[i]);
			// The help story is looked up before the story, so a stage's help images come first.
			object[] storyKeys = new object[]{
				stage[(object)"help"],
				stage[(object)"story"]
			};
			for (int j = 0; j < storyKeys.Length; j = checked(j + 1)) {
				string key = (string)storyKeys[j];
				// Missing or empty keys and unknown story names are skipped instead of failing the
				// menu.
				if (!string.IsNullOrEmpty(key)) {
					Hash story = (Hash)GameEnv.masterPictureStories[(object)key];
					if ((object)story != null) {
						foreach (object image in Boo.Lang.Runtime.RuntimeServices.GetEnumerable(story[(object)"images"])) {
							((Boo.Lang.List<object>)this.story_images).Add(image);
						}
					}
				}
			}
		}
		// The button is added only when at least one image was collected, so Help never leads to
		// an empty list.
		if (((System.Collections.ICollection)this.story_images).Count > 0) this.@add(this.make_button().LabelText(I18NModule._("Help")).ClickHandler(delegate { help_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("Stage Select")).ClickHandler(delegate { stage_select_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("God List")).ClickHandler(delegate { god_list_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("Achievements")).ClickHandler(delegate { achievements_click_handler(); }));
		this.add(this.se_switch = this.make<OverlaySwitchCell>().LabelText(I18NModule._("SE")).ClickHandler(delegate { se_click_handler(); }));
		this.add(this.bgm_switch = this.make<OverlaySwitchCell>().LabelText(I18NModule._("BGM")).ClickHandler(delegate { bgm_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("Credits")).ClickHandler(delegate { credits_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("Get More Lightning")).ClickHandler(delegate { get_more_lightning_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("Google Play - Leaderboard")).ClickHandler(delegate { ranking_click_handler(); }));
		this.@add(this.make_button().LabelText(I18NModule._("Google Play - Achievements")).ClickHandler(delegate { achievements_ui_click_handler(); }));
		if (UnityEngine.Debug.isDebugBuild) {
			// The total gets group separators and no decimals, e.g. 12345 as 12,345 in an English
			// culture.
			string text = I18NModule._("tapjoy: tapPoints: %0pt", (
				(object)(Boo.Lang.Runtime.RuntimeServices.op_Modulus("{0:#,0}", (System.Collections.IEnumerable)new long[]{
					SaveData.tapPoints
				}))));
			this.@add(this.make_button().Color(20595u).LabelColor(14993237u).LabelText(text).ClickHandler(delegate { tapjoy_click_handler(); }));
			this.@add(this.make_button().Color(20595u).LabelColor(14993237u).LabelText("FetchPointBack").ClickHandler(delegate { fetch_point_back_handler(); }));
			this.@add(this.make_button().Color(20595u).LabelColor(14993237u).LabelText("Reload Scene").ClickHandler(delegate { reload_scene_handler(); }));
			this.@add(this.make_button().Color(20595u).LabelColor(14993237u).LabelText("Log Out").ClickHandler(delegate { lobby_click_handler(); }));
		}
		this.footer(this.make_close());
		// This must come after both switches are created, because update_sound_display
		// dereferences them.
		this.update_sound_display();
	}
	public void stage_select_click_handler() {
		this.Close();
		// Invoke finds the target by its string name, so renaming the method without changing this
		// string means it is never called.
		this.Invoke("present_stage_select", 0.25f);
	}
	public void present_stage_select() {
		MenuMonoBehaviour.PresentOverlay<StageSelectOverlay>();
	}
	public void god_list_click_handler() {
		this.Close();
		this.Invoke("present_unit_list", 0.25f);
	}
	public void present_unit_list() {
		MenuMonoBehaviour.PresentOverlay<UnitListOverlay>();
	}
	public void achievements_click_handler() {
		this.Close();
		// The string must match present_achievemnt_list exactly, spelling included.
		this.Invoke("present_achievemnt_list", 0.25f);
	}
	public void present_achievemnt_list() {
		MenuMonoBehaviour.PresentOverlay<AchievementListOverlay>();
	}
	public void get_more_lightning_click_handler() {
		this.Close();
		this.Invoke("present_lightning_store", 0.25f);
	}
	public void present_lightning_store() {
		MenuMonoBehaviour.PresentOverlay<LightningStoreOverlay>();
	}
	public void help_click_handler() {
		this.Close();
		// The callback receives the new overlay, sets its title and this overlay's image list, and
		// returns it.
		MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleStoryOverlay>(delegate(PuzzleStoryOverlay o) {
			return o.StoryName(I18NModule._("HOW TO PLAY")).Images(this.story_images);
		});
	}
	public void ranking_click_handler() {
		MenuMonoBehaviour.PresentRanking();
	}
	public void achievements_ui_click_handler() {
		MenuMonoBehaviour.PresentAchievements();
	}
	public void credits_click_handler() {
		MenuMonoBehaviour.PresentOverlay<CreditsOverlay>();
	}
	public void se_click_handler() {
		Player.isVoiceMute = !Player.isVoiceMute;
		this.update_sound_display();
		SoundEffector.Play("menu_tap");
	}
	public void bgm_click_handler() {
		Player.isBgmMute = !Player.isBgmMute;
		this.update_sound_display();
	}
	public void update_sound_display() {
		// A switch shows on when its sound is not muted, hence the negation.
		this.se_switch.Flag(!Player.isVoiceMute);
		this.bgm_switch.Flag(!Player.isBgmMute);
	}
	public void tapjoy_click_handler() {
		this.Close();
		TapjoyPlugin.ShowOffers();
	}
	public void fetch_point_back_handler() {
		this.Close();
		UnityEngine.Application.LoadLevel("FetchPointBack");
	}
	public void reload_scene_handler() {
		this.Close();
		UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevelName);
	}
	public void lobby_click_handler() {
		this.Close();
		UnityEngine.Application.LoadLevel("Lobby");
	}
}
