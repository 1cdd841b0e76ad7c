/*
 * Row of SimpleUnitCells, with one cell added for each entry in Player.units. The row is built
 * once, on the first Create, and its cell offset and gap are both 124. NotifyShow staggers
 * slide-in tweens for the cells, and NotifyCongratulations forwards the hop animation to every
 * cell.
 */
using System;
using UnityEngine;

[Serializable]
public class SimpleUnitLayer : GridLayer<SimpleUnitCell, Unit> {

    protected bool created = false;

    public void Awake() {
        cell_layer = gameObject;
    }

    public override float cell_offset {
        get {
            return -124f;
        }
    }
  
    public override float cell_gap {
        get {
            return 124f;
        }
    }

    public void Start() {
        Create();
    }

    public void Create() {
        // The flag makes Create run only once, so calling it before Start does not add the cells
        // twice.
        if (created == true) return;

        created = true;

        foreach (var unit in Player.units) {
            add_cell(unit);
        }
    }

    public void NotifyShow(float delay) {
        float i = 0;
        int max = cells.Count;
        foreach (GameObject c in cells) {
            float ox = c.transform.localPosition.x;
            // The stagger starts from the last cell. With four cells and delay 0, the delays are
            // 0.15, 0.10, 0.05 and 0, and each cell slides in from 480 units to its left.
            c.TweenX(0.3f, ox).FromX(ox - 480).Delay(delay + (max - (i + 1)) * 0.05f).EaseOutCubic();
            i++;
        }
    }

    public void NotifyCongratulations() {
        for (int i = 0, max = cells.Count; i < max; i++) {
            cell_at(i).NotifyCongratulations();
        }
    }
}
