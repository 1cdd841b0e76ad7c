/*
 * Lays out one UnitCell per unit in Player.units and forwards each cell's info, skill and replace
 * clicks to externally assigned handlers along with the cell's index. Awake makes this object the
 * cell parent before Start adds the cells, and setup_cell wires every cell as it is added. Notify
 * methods route events to the cell at an index; the replace pair raises each cell's depth and
 * slides it up, then slides it back and lowers it again.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UnitLayer : GridLayer<UnitCell, Unit>
{
		public override float cell_offset
		{
				get { return -194.0f; }
		}

		public override float cell_gap
		{
				get { return 198.0f; }
		}

		public Action<int, Unit> unitInfoClickHandler;
		public Action<int, Unit> unitSkillClickHandler;
		public Action<int, Unit> unitReplaceClickHandler;

		public void Awake()
		{
				cell_layer = this.gameObject;
		}

		// callbacks of
		public override void setup_cell(UnitCell cell, Unit data)
		{
				cell.infoClickHandler = cell_info_click_handler;
				cell.skillClickHandler = cell_skill_click_handler;
				cell.replaceClickHandler = cell_replace_click_handler;
		}

		public void Start()
		{
				foreach (Unit u in Player.units)
						add_cell(u);
		}

		// button handling
		public void cell_info_click_handler(UnitCell cell)
		{
				// Handlers are optional; with none assigned the click is ignored.
				if (unitInfoClickHandler != null) unitInfoClickHandler(index_of(cell), cell.unit);
		}

		public void cell_skill_click_handler(UnitCell cell)
		{
				if (unitSkillClickHandler != null) unitSkillClickHandler(index_of(cell), cell.unit);
		}

		public void cell_replace_click_handler(UnitCell cell)
		{
				if (unitReplaceClickHandler != null) unitReplaceClickHandler(index_of(cell), cell.unit);
		}

		// notification
		public void NotifyUnitAdded(int index, Unit u)
		{
				cell_at(index).NotifyUnitAdded(u);
		}

		public void NotifyUnitRemoved(int index)
		{
				cell_at(index).NotifyUnitRemoved();
		}

		public void NotifyUnitInvokedSkill(int index)
		{
				NotifyUnitInvokedSkill(index, true);
		}

		public void NotifyUnitInvokedSkill(int index, bool with_fire)
		{
				cell_at(index).NotifyUnitInvokedSkill(with_fire);
		}

		public void NotifyUnitReplaceBegan(bool selectable)
		{
				for (int i = 0; i < cells.Count; i++)
				{
						UnitCell cell = cell_at(i);
						cell.NotifyUnitReplaceBegan(selectable);
						// Depth rises by 500 here and falls by the same amount only after the
						// return tween in NotifyUnitReplaceEnd finishes, so the two calls must
						// stay paired.
						MenuMonoBehaviour.AdjustDepth(cell.gameObject, 500);
						// Each cell moves to y 91 over 0.6 to 0.9 seconds, passed through Delay
						// with 0.6; the random part staggers the cells.
						MenuMonoBehaviour.EaseOutExpo(
								MenuMonoBehaviour.Delay(
										MenuMonoBehaviour.TweenY(cell.gameObject, 0.6f + UnityEngine.Random.Range(0.0f, 0.30f), 91.0f),
										0.6f
								)
						);
				}
		}

		public void NotifyUnitReplaceEnd()
		{
				for (int i = 0; i < cells.Count; i++)
				{
						UnitCell cell = cell_at(i);
						cell.NotifyUnitReplaceEnd();
						MenuMonoBehaviour.AnimateAndThen(
								MenuMonoBehaviour.EaseInExpo(
										MenuMonoBehaviour.TweenY(cell.gameObject, 0.4f + UnityEngine.Random.Range(0.0f, 0.10f), 0)
								),
								true,
								new CompilerGenerated.jo(adjust_depth_closure(cell.gameObject))
						);
				}
		}

		public Action adjust_depth_closure(GameObject g)
		{
				return () =>
				{
						MenuMonoBehaviour.AdjustDepth(g, -500);
				};
		}
}
