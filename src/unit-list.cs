/*
 * Builds the god list overlay: one UnitListCell per non-hidden god master, sorted by id, each
 * showing the player's unit when one is owned. A cell receives its data through the chainable
 * Master, Unit and ClickHandler calls. The master and unit setters fill the label, box marks and
 * weapon slots, and both finish in update_deploy_cost, which shows or hides the cost label and
 * lightning mark. While the cost is shown, Update lays those widgets out each frame, working
 * leftward from the label's printed width. Clicking a cell closes the overlay and opens a unit
 * detail overlay, which reopens this list at the same scroll position if it closes without an
 * action.
 */
using System;
using Boo.Lang;

[Serializable]
public class UnitListCell : OverlayLabeledButtonCell
{
    protected UnitMaster master_value;
    /// <summary>
    /// Null when the player has not obtained this god.
    /// </summary>
    protected Unit unit_value;
    protected UISprite image_sprite;
    protected UILabel status_label;
    protected List box_marks;
    protected UnityEngine.GameObject or_g;
    protected UnityEngine.GameObject deploy_cost;
    protected UILabel deploy_cost_label;
    /// <summary>
    /// Gates the layout pass in Update; update_deploy_cost keeps it in step with the widgets'
    /// active state.
    /// </summary>
    protected bool deploy_cost_visible;
    protected UnityEngine.GameObject deploy_lightning;
    protected List weapons;
    /// <summary>
    /// Sprite names the weapon slots carry when Awake runs; restored for slots with a positive
    /// count.
    /// </summary>
    protected List weapon_sprite_names;
    public UnitListCell()
    {
        deploy_cost_visible = true;
    }
    public override float cellHeight
    {
        get
        {
            return 2;
        }
    }
    public UnitMaster master
    {
        get
        {
            return master_value;
        }
        set
        {
            UnitListCell self = this;
            master_value = value;
            if (master_value != null)
            {
                self.LabelText(self.master.localizedName);
                // Spaces become underscores: "a b" maps to "character_a_b".
                image_sprite.spriteName = "character_" + self.master.name.Replace(" ", "_");
                List bx = master_value.boxs;
                // Always three marks. Slot i gets "mark_box_" plus boxs[i] while i is below the
                // count, and a null sprite name otherwise. With one box, slot 0 is filled and
                // slots 1 and 2 are cleared.
                for (int i = 0, i_max = 3;i < i_max;++i)
                {
                    (((box_marks)[i] as UnityEngine.GameObject)).GetComponent<UISprite>().spriteName = i < ((bx)).Count ? "mark_box_" + (((bx)[i])) : null;
                }
                MenuMonoBehaviour.SetWidgetActive(or_g, ((bx)).Count > 0);
            }
            // Also runs when value is null, so the cost widgets reflect the cleared master.
            self.update_deploy_cost();
        }
    }
    public Unit unit
    {
        get
        {
            return unit_value;
        }
        set
        {
            UnitListCell self = this;
            unit_value = value;
            if (unit_value == null)
            {
                self.LabelColor(11849681);
                ((UIWidget)(image_sprite)).alpha = 0.5F;
                status_label.text = I18NModule._("NOT GET YET");
                ((UIWidget)(status_label)).color = MenuMonoBehaviour.RGB(15493239);
            }
            else
            {
                self.LabelColor(20595);
                ((UIWidget)(image_sprite)).alpha = 1;
                // Attack shows as a percent with one decimal: atk 0.1234 becomes 123.4, truncates
                // to 123, then 12.3. The checked cast throws OverflowException outside int range.
                status_label.text = I18NModule._("%0 / Level:%1", new object[]{(!(Player.HasUnit((unit_value).name))) ? (I18NModule._("Not In Unit")) : (I18NModule._("In Unit")), "" + ((unit_value).lv)}) + " / " + I18NModule._("Attack:+%0%", new object[]{"" + (checked((int)((unit_value).atk * 1000f)) / 10f)});
                ((UIWidget)(status_label)).color = MenuMonoBehaviour.RGB(20595);
            }
            // Weapon counts keyed by unit name. A missing entry yields null, which the loop treats
            // as zero in every slot.
            List wp = unit_value == null ? new List() : ((Player.weapons)[(unit_value).name]) as List;
            for (int i =0, i_max = ((weapons)).Count;i < i_max;++i)
            {
                UnityEngine.GameObject wt;
                // A missing list, an index past its end, or a count of 0 or less gives the base
                // sprite. Otherwise the slot gets the sprite recorded in Awake.
                if (!((wt = ((weapons)[i]) as UnityEngine.GameObject) == null))if (((wp == null || !(i < ((wp)).Count)) ? 0 : Convert.ToInt32((wp)[i])) <= 0)
                {
                    wt.GetComponent<UISprite>().spriteName = "mark_equip_base";
                }
                else if (!((weapon_sprite_names == null)))
                {
                    wt.GetComponent<UISprite>().spriteName = Convert.ToString((weapon_sprite_names)[i]);
                }
            }
            self.update_deploy_cost();
        }
    }
    public void update_deploy_cost()
    {
        // The owned unit's master takes precedence and shows its cost. Otherwise the template's
        // unlockCost is shown. If neither can unlock, both widgets are hidden. "{0:#,0}" groups
        // thousands under the current culture, for example 12345 as "12,345".
        if (unit_value != null && (unit_value).master.canUnlockforce)
        {
            deploy_cost_visible = true;
            MenuMonoBehaviour.SetWidgetActive(deploy_cost, true);
            MenuMonoBehaviour.SetWidgetActive(deploy_lightning, true);
            deploy_cost_label.text = I18NModule._("x %0", new object[]{string.Format("{0:#,0}", (unit_value).master.cost)});
        }
        else if (master_value != null && (master_value).canUnlockforce)
        {
            deploy_cost_visible = true;
            MenuMonoBehaviour.SetWidgetActive(deploy_cost, true);
            MenuMonoBehaviour.SetWidgetActive(deploy_lightning, true);
            deploy_cost_label.text = I18NModule._("x %0", new object[]{string.Format("{0:#,0}", (master_value).unlockCost)});
        }
        else
        {
            deploy_cost_visible = false;
            MenuMonoBehaviour.SetWidgetActive(deploy_cost, false);
            MenuMonoBehaviour.SetWidgetActive(deploy_lightning, false);
        }
    }
    public override void Awake()
    {
        UnitListCell t = this;
        base.Awake();
        image_sprite = t.GetChild("Image").GetComponent<UISprite>();
        status_label = t.GetChild("Status").GetComponent<UILabel>();
        box_marks = new List(new object[]{t.GetChild("Box_0"), t.GetChild("Box_1"), t.GetChild("Box_2")}, true);
        or_g = t.GetChild("OR");
        deploy_cost = t.GetChild("DeployCost");
        deploy_cost_label = deploy_cost.GetComponent<UILabel>();
        deploy_lightning = t.GetChild("MarkLightning");
        weapons = new List(new object[]{t.GetChild("Weapon_0"), t.GetChild("Weapon_1"), t.GetChild("Weapon_2")}, true);
        weapon_sprite_names = new List();
        for (int i =0, i_max = ((weapons)).Count;i < i_max;++i)
        {
            ((weapon_sprite_names)).Add((((weapons)[i]) as UnityEngine.GameObject).GetComponent<UISprite>().spriteName);
        }
        t.Color(15658734);
        t.LabelColor(20595);
        // Reassigning the current values reruns both setters now that the child widgets have been
        // looked up.
        t.master = t.master;
        t.unit = t.unit;
    }
    public override void Start()
    {
        base.Start();
        or_g.GetComponent<UILabel>().text = I18NModule._("OR");
    }
    public void Update()
    {
        if (deploy_cost_visible)
        {
            // Lightning x is 273 minus the label's printed width. OR sits 55 left of it, and the
            // boxes 54, 101 and 148 left of OR. A width of 40 gives lightning 233, OR 178, and
            // boxes 124, 77 and 30.
            float max_label_x = (((320 - ((((10 + (deploy_cost_label.printedSize.x) + 16))))))) - (21);
            UnityEngine.Vector3 pos = deploy_lightning.transform.localPosition;
            float lightning_x = ((pos.x) = (max_label_x));
            deploy_lightning.transform.localPosition = pos;
            float orx = (deploy_lightning.transform.localPosition.x) - (55);
            pos = or_g.transform.localPosition;
            float ox = ((pos.x) = (orx));
            or_g.transform.localPosition = pos;
            for (int i = 0, i_max = 3;i < i_max;++i)
            {
                float pos_x = (or_g.transform.localPosition.x) - (((54 + (47 * i))));
                pos = (box_marks[i] as UnityEngine.GameObject).transform.localPosition;
                float bx = ((pos.x) = (pos_x));
                (box_marks[i] as UnityEngine.GameObject).transform.localPosition = pos;
            }
        }
    }
    /// <summary>
    /// Chainable setters returning this, used as one expression in Prepare.
    /// </summary>
    public UnitListCell Color(uint c)
    {
        UnitListCell self = this;
        self.color  =  c;
        return this;
    }
    public UnitListCell LabelColor(uint c)
    {
        UnitListCell self = this;
        self.labelColor  =  c;
        return this;
    }
    public UnitListCell LabelText(string t)
    {
        UnitListCell self = this;
        self.labelText  =  t;
        return this;
    }
    public UnitListCell Master(UnitMaster m)
    {
        UnitListCell self = this;
        self.master  =  m;
        return this;
    }
    public UnitListCell Unit(Unit u)
    {
        UnitListCell self = this;
        self.unit  =  u;
        return this;
    }
    public UnitListCell ClickHandler(Action<OverlayLabeledButtonCell> f)
    {
        clickHandler  =  f;
        return this;
    }
}
[Serializable]
public partial class UnitListOverlay : OverlayBase
{
    public UnitListOverlay()
    {
    }
    public override void Prepare()
    {
        UnitListOverlay t = this;
        Hash all_units = Player.allUnits;
        // Keeps non-hidden masters and sorts them by ascending id. The checked subtraction throws
        // OverflowException on overflow.
        List<object> gods_are_sorted_by_master_id = new List(new AllGodMasters()).Collect((object m) => !((m as UnitMaster).isHidden));
        gods_are_sorted_by_master_id.Sort((object l, object r) =>
        {
            return checked(((l as UnitMaster).id) - ((r as UnitMaster).id));
        });
        t.header(t.make_label(I18NModule._("GODS")));
        foreach (UnitMaster god in gods_are_sorted_by_master_id)
        {
            // allUnits is keyed by god name. An owned unit's own master replaces the template so
            // the cell shows the player's data.
            Hash unit_hash = ((all_units)[(god).name]) as Hash;
            Unit unit = unit_hash == null ? null : new Unit(unit_hash);
            UnitMaster um = unit == null ? god : (unit).master;
            t.@add(t.make<UnitListCell>().Master(um).Unit(unit).ClickHandler(t.god_click_handler));
        }
        OverlayLabeledButtonCell close_cell = t.make_close();
        t.footer(close_cell);
    }
    public void god_click_handler(OverlayLabeledButtonCell c)
    {
        UnitListOverlay t = this;
        UnitListCell clicked_cell = c as UnitListCell;
        // Registered before Close is called. scrollAmount is read when the action runs and handed
        // to the reopened list.
        t.call_when_closed(() =>
        {
            Unit u = clicked_cell.unit;
            UnitMaster m = clicked_cell.master;
            float current_scroll_amount = t.scrollAmount;
            // Counts as deployed only when owned and present in the player's unit.
            bool is_it_deployd = !((u == null)) && ((Player.HasUnit((u).name)));
            PuzzleUnitDetailOverlay unit_detail = MenuMonoBehaviour.PresentPuzzleOverlay<PuzzleUnitDetailOverlay>(o => o.Unit(u).IsDeployed(is_it_deployd).Master(m).UseMoving(false));
            (unit_detail).closeHandler = delegate
            {
                // Reopens the list only when the detail overlay closed without performing an
                // action.
                if (!((unit_detail).isPerformedAction))MenuMonoBehaviour.PresentOverlay<UnitListOverlay>(o => o.scrollAmount = current_scroll_amount);
            }
            ;
        }
        );
        t.Close();
    }
    [Serializable]
    internal sealed partial class AllGodMasters : GenericGenerator<UnitMaster>
    {
        public AllGodMasters()
        {
        }
        public override System.Collections.Generic.IEnumerator<UnitMaster> GetEnumerator()
        {
            return new AllGodMasters.Enumerator();
        }
    }
}
