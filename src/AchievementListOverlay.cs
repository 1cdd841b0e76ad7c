public partial class AchievementListOverlay : OverlayBase {
	public AchievementListOverlay() {
	}
	[System.Serializable]
	internal sealed partial class AchievementsGenerator : Boo.Lang.GenericGenerator<Boo.Lang.Hash> {
		internal AchievementListOverlay overlay;
		public AchievementsGenerator(AchievementListOverlay self) {
			this.overlay = self;
		}
		public override System.Collections.Generic.IEnumerator<Boo.Lang.Hash> GetEnumerator() {
			return new AchievementsGenerator.Enumerator(this.overlay);
		}
	}
	public override void Prepare() {
		AchievementListOverlay self = this;
		// The generator is copied into a list because its records are walked twice and sorted in
		// place.
		Boo.Lang.List list = new Boo.Lang.List(((System.Collections.IEnumerable)(new AchievementListOverlay.AchievementsGenerator(this))));
		int i = 0;
		int n = 0;
		// i counts every record and n counts the achieved ones. Each Player lookup is written back
		// into the record as "is_achieved", which AchievementListCell reads later to pick its
		// text, icon and color.
		foreach (object item in list) {
			Boo.Lang.Hash m = (item as Boo.Lang.Hash);
			if (m == null) {
				m = ((Boo.Lang.Hash)(Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Boo.Lang.Hash))));
			}
			object name = (((System.Collections.Hashtable)m))[(object)"name"];
			if (!(name is string)) {
				name = ((string)Boo.Lang.Runtime.RuntimeServices.Coerce(name, typeof(string)));
			}
			(((System.Collections.Hashtable)m))[(object)"is_achieved"] = (Player.IsAchieved(((string)name)));
			if (Boo.Lang.Runtime.RuntimeServices.ToBool((((System.Collections.Hashtable)m))[(object)"is_achieved"])) {
				n = checked(n + 1);
			}
			i = checked(i + 1);
		}
		// Rows are ordered by ascending numeric "id": for ids 7 and 3 the comparator returns 4, so
		// 3 sorts first.
		list.Sort(CompilerGenerated.lh.Adapt(new CompilerGenerated.kl(delegate(Boo.Lang.Hash l, Boo.Lang.Hash r) {
			return (checked(Boo.Lang.Runtime.RuntimeServices.UnboxInt32((((System.Collections.Hashtable)l))[(object)"id"]) - Boo.Lang.Runtime.RuntimeServices.UnboxInt32((((System.Collections.Hashtable)r))[(object)"id"])));
		})));
		self.header(self.make_label(I18NModule._("Achievements")));
		// The summary row shows n/i with a percentage truncated by the int cast: 2 of 3 achieved
		// gives 66.66, shown as "2/3 (66%)".
		self.@add(self.make_label(I18NModule._("%0/%1 (%2%)", new object[] { (new System.Text.StringBuilder().Append(n).ToString()), (new System.Text.StringBuilder().Append(i).ToString()), (new System.Text.StringBuilder().Append(checked((int)((float)n / (float)i * 100))).ToString()) })).Color(15658734));
		foreach (object item in list) {
			Boo.Lang.Hash a = (item as Boo.Lang.Hash);
			if (a == null) {
				a = ((Boo.Lang.Hash)(Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Boo.Lang.Hash))));
			}
			self.@add(self.make<AchievementListCell>().Achievement(a));
		}
		self.footer(self.make_close());
	}
	public Boo.Lang.Hash achievement_for(string name) {
		// Writing "name" into a clone leaves the shared master entry unchanged, while the returned
		// record still carries the key it was found under, which is what the list cells read.
		Boo.Lang.Hash h = ((((Boo.Lang.Hash)(((System.Collections.Hashtable)(GameEnv.masterAchievement))[(object)name]))).Clone() as Boo.Lang.Hash);
		(((System.Collections.Hashtable)h))[(object)"name"] = name;
		return (h);
	}
}
