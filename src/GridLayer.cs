using System;
using UnityEngine;

/// <summary>
/// A row of cells under cell_layer: cell i sits at x = cell_offset + i * cell_gap. A cell comes from
/// the prefab named after TCell, or is a new object with TCell added.
/// </summary>
[Serializable]
public class GridLayer<TCell, TData> : MenuMonoBehaviour where TCell : GridCell<TData> {
  protected GameObject cell_layer;
  // The cell GameObjects in the order they were added.
  protected Boo.Lang.List cells = new Boo.Lang.List();

  public virtual float cell_offset { get { return 0; } }
  public virtual float cell_gap { get { return 0; } }
  public virtual void setup_cell(TCell cell, TData data) { }

  public void add_cell(TData data) {
    GameObject g = create_under(cell_layer, null, typeof(TCell).Name);
    g.transform.localPosition = new Vector3(cell_offset + cell_gap * cells.Count, 0, 0);
    TCell cell = component<TCell>(g);
    cell.data = data;
    cell.index = cells.Count;
    cells.Add(g);
    setup_cell(cell, data);
    cell.Initialize();
  }

  public TCell cell_at(int i) {
    return ((GameObject)cells[i]).GetComponent<TCell>();
  }

  public TCell cellAt(int i) {
    return cell_at(i);
  }

  public int index_of(TCell cell) {
    return cells.IndexOf(cell.gameObject);
  }
}

[Serializable]
public class GridCell<TData> : MenuMonoBehaviour {
  public TData data;
  public int index;
}
