/*
 * Builds and runs a vertical menu overlay made of three cell lists: body, header and footer. Cells
 * come from prefabs through make<T> and join through add, header or footer, and each addition
 * re-runs layout. Layout either stacks a scrollable body between a pinned header and footer, or,
 * while a cell is highlighted, centres that cell and pushes every other cell far off-screen. Cell
 * drag and press events feed the scroll state, and Update adds inertia, edge spring-back and
 * visibility culling each frame. Show and Hide animate the cells in and out with staggered tweens,
 * and Hide ends by destroying the cells it captured before it runs its callback.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class OverlayBase : MenuMonoBehaviour
{
  [NonSerialized]
  protected static float CELL_HEIGHT = 128;

  public OverlayBase ()
  {
    cells = new List<OverlayCell>();
    header_cells = new List<OverlayCell>();
    footer_cells = new List<OverlayCell>();
  }

  public float scrollAmount
  {
    get { return scroll; }
    set { this.scroll = value; }
  }

  public override void Initialize ()
  {
  }

  public override void Prepare ()
  {
  }

  /// <summary>
  /// Looks for a prefab named after T in menu/prefab and, failing that, after each base type in
  /// turn. A subclass with no prefab of its own reuses its nearest ancestor's prefab; it throws
  /// once the hierarchy runs out.
  /// </summary>
  public T make<T>() where T : OverlayCell
  {
    Type type = typeof(T);
    GameObject prefab = null;
    while (prefab == null)
    {
      if (type == null)
        throw new Exception("Prefab for cell '" + typeof(T).Name + "' not found");
      prefab = Resources.Load("menu/prefab/" + type.Name) as GameObject;
      type = type.BaseType;
    }

    GameObject go = (GameObject) Instantiate(prefab);

    // When the prefab belongs to a base type it carries no T component, so T is added here.
    T cell = go.GetComponent<T>();
    // The cast makes the null test use Unity's overloaded == for destroyed or missing components,
    // which a comparison of generic T with null would bypass.
    if ((OverlayCell)cell == null)
      cell = go.AddComponent<T>();
    if ((OverlayCell)cell == null)
      throw new Exception("Component of cell '(" + typeof(T) + ")' couldn't be added!");

    return cell;
  }

  public OverlayTextCell make_text (string t)
  {
    return make<OverlayTextCell>().Text(t);
  }

  public OverlayLabelCell make_label (string t)
  {
    return make<OverlayLabelCell>().LabelText(t);
  }

  public OverlayButtonCell make_button ()
  {
    return make<OverlayButtonCell>();
  }

  public OverlayButtonCell make_positive ()
  {
    return make_button().SE("menu_done");
  }

  public OverlayButtonCell make_negative ()
  {
    return make_button().Color(0xD4D4D4).LabelColor(0x333333).SE("menu_cansel");
  }

  public OverlayButtonCell make_ok ()
  {
    return make_positive().LabelText(I18NModule._("OK"));
  }

  public OverlayButtonCell make_cancel ()
  {
    return make_negative().LabelText(I18NModule._("Cancel")).SE("menu_cansel");
  }

  /// <summary>
  /// The click goes through Close, which only raises closeRequestedHandler.
  /// </summary>
  public OverlayButtonCell make_close ()
  {
    return make_button()
      .LabelText(I18NModule._("Close"))
      .Color(0x333333)
      .LabelColor(0xEEEEEE)
      .SE("menu_cansel")
      .ClickHandler(delegate { close_cell_click_handler(); });
  }

  public void close_cell_click_handler()
  {
    Close();
  }

  public void add(OverlayCell cell)
  {
    add_cell(cell, 1000, cells);
  }

  public void header(OverlayCell cell)
  {
    add_cell(cell, 3000, header_cells);
  }

  public void footer(OverlayCell cell)
  {
    add_cell(cell, 2000, footer_cells);
  }

  /// <summary>
  /// Wires the cell's drag and press events to this overlay's scroll handling and parents it at the
  /// origin. Each list gets its own depth band (body from 1000, footer from 2000, header from
  /// 3000), and each new cell sits one step above the one before it. Layout is redone without
  /// animation.
  /// </summary>
  public void add_cell(OverlayCell cell, int base_depth, List<OverlayCell> list)
  {
    cell.dragHandler = cell_drag_handler;
    cell.pressHandler = cell_press_handler;
    GameObject cell_object = cell.gameObject;
    cell_object.transform.parent = transform;
    cell_object.transform.localPosition = Vector3.zero;
    cell_object.transform.localScale = Vector3.one;
    AdjustDepth(cell_object, base_depth + list.Count);
    list.Add(cell);
    layout(false);
  }

  /// <summary>
  /// The lists are replaced rather than cleared, so a pending destroy closure from Hide still
  /// removes only the old cells. Reload depends on this.
  /// </summary>
  public void clear()
  {
    cells = new List<OverlayCell>();
    header_cells = new List<OverlayCell>();
    footer_cells = new List<OverlayCell>();
    is_highlighted = false;
    highlighted_cell = null;
  }

  public void layout(bool animated)
  {
    if (is_highlighted)
      layout_highlighted(animated);
    else
      layout_normally(animated);
  }

  /// <summary>
  /// Example with CELL_HEIGHT 128, three body cells, one header and one footer, each of height 1:
  /// height1 is 384 and the free height is 1136 - 256 = 880. That needs no scroll, y2 is 0 and y1
  /// is 192, so the body centres land at 128, 0 and -128. The header lands at 504 and the footer at
  /// -504.
  /// </summary>
  public void layout_normally(bool animated)
  {
    float height1 = real_height_of_cells(cells);
    float height2 = real_height_of_cells(header_cells);
    float height3 = real_height_of_cells(footer_cells);
    float height = 1136 - (height2 + height3);
    use_scroll = height1 > height;
    // Midpoint of the band left between the header's bottom (568 - height2) and the footer's top
    // (-568 + height3).
    float y2 = height3 / 2 - height2 / 2;
    // Without scrolling, the body is centred on that midpoint. With scrolling, its top aligns with
    // the top of the free band and a positive scroll moves it upward.
    float y1 = !use_scroll ? height1 / 2 : height / 2 + scroll;
    layout_cells_normally(y1 + y2, cells, animated);
    layout_cells_normally(568, header_cells, animated);
    layout_cells_normally(-568 + height3, footer_cells, animated);
    if (use_scroll)
    {
      // These two values set the upper scroll limit, contents minus visible, which Update springs
      // back from.
      scroll_contents_h = height1;
      scroll_visible_h = height;
    }
  }

  public float height_of_cells(List<OverlayCell> cells)
  {
    float n = 0;
    foreach (OverlayCell cell in cells)
      n += cell.cellHeight;
    return n;
  }

  public float real_height_of_cells(List<OverlayCell> cells)
  {
    return height_of_cells(cells) * CELL_HEIGHT;
  }

  /// <summary>
  /// Stacks the cells downward from offset, each centred at offset - (sum of earlier heights + h/2)
  /// * CELL_HEIGHT.
  /// </summary>
  public void layout_cells_normally(float offset, List<OverlayCell> cells, bool animated)
  {
    float n = 0;
    foreach (OverlayCell cell in cells)
    {
      float h = cell.cellHeight;
      Animate(EaseOutCubic(TweenY(cell.gameObject, 0.3f, offset - (n + h / 2) * CELL_HEIGHT)), animated);
      n += h;
    }
  }

  /// <summary>
  /// The highlighted cell moves to y 0. Body cells above it stack upward and cells below it stack
  /// downward, each starting 9 cell units out, which is 1152 px and beyond the ±568 visible band.
  /// Headers and footers are pushed the same distance past their edges.
  /// </summary>
  public void layout_highlighted(bool animated)
  {
    // If the cell is not in the list, i is -1, the first branch is skipped and every body cell is
    // stacked below it.
    int i = cells.IndexOf(highlighted_cell);
    if (i > 0)
    {
      float y1 = 9;
      // Walks from i-1 down to index 0, so the nearest neighbour sits closest to the highlighted
      // cell.
      for(int k=i-1; k != -1; k+=(k<(-1))?+(1):(-1))
      {
        OverlayCell cell = cells[k];
        float h = cell.cellHeight;
        Animate(EaseOutCubic(TweenY(cells[k].gameObject, 0.3f, (y1 + h / 2) * CELL_HEIGHT)), animated);
        y1 += h;
      }
    }
    Animate(EaseOutCubic(TweenY(highlighted_cell.gameObject, 0.3f, 0)), animated);
    if (i < cells.Count - 1)
    {
      float y2 = -9;
      for(int k=i+1; k != cells.Count; k+=(k<cells.Count)?+(1):(-1))
      {
        OverlayCell cell = cells[k];
        float h = cell.cellHeight;
        Animate(EaseOutCubic(TweenY(cells[k].gameObject, 0.3f, (y2 + h / 2) * CELL_HEIGHT)), animated);
        y2 -= h;
      }
    }
    float y = 9;
    foreach (OverlayCell cell in header_cells)
    {
      float h = cell.cellHeight;
      Animate(EaseOutCubic(TweenY(cell.gameObject, 0.3f, 568 + (y + h / 2) * CELL_HEIGHT)), animated);
      y -= h;
    }
    y = -9;
    foreach (OverlayCell cell in footer_cells)
    {
      float h = cell.cellHeight;
      Animate(EaseOutCubic(TweenY(cell.gameObject,0.3f, -568 + (y + h / 2) * CELL_HEIGHT)), animated);
      y += h;
    }
  }

  public void activate_cells()
  {
    set_cells_touch_enabled(true);
  }

  public void deactivate_cells()
  {
    set_cells_touch_enabled(false);
  }

  /// <summary>
  /// Header cells are left out; only body and footer cells that are buttons get their touch state
  /// changed.
  /// </summary>
  public void set_cells_touch_enabled(bool enabled)
  {
    set_cells_touch_enabled(cells, enabled);
    set_cells_touch_enabled(footer_cells, enabled);
  }

  public void set_cells_touch_enabled(List<OverlayCell> list, bool enabled)
  {
    foreach(OverlayCell cell in list) {
      Button button = AsButton(cell.gameObject);
      if (button != null)
        button.touchEnabled = enabled;
    }
  }

  /// <summary>
  /// Places the indicator just below the highlighted cell: with cellHeight 1 it sits at -(0.5 +
  /// 0.5) * 128 = -128. is_highlighted must already be true, as StartHighlight sets it, for the
  /// tint to take the cell's colour.
  /// </summary>
  public void show_indicator(bool animated)
  {
    indicator = (GameObject) Instantiate(Resources.Load("menu/prefab/Indicator"));
    indicator.transform.parent = transform;
    indicator.transform.localPosition = Vector3.zero;
    float y = -(highlighted_cell.cellHeight / 2 + 0.5f) * CELL_HEIGHT;
    Vector3 position = indicator.transform.localPosition;
    position.y = y;
    indicator.transform.localPosition = position;
    indicator.transform.localScale = Vector3.one;
    Animate(TweenC(indicator, 1f, !is_highlighted ? RGB(0xffffff) : color_of(highlighted_cell)), false);
    // Fades the alpha in from 0 after a delay when animated.
    Animate(Delay(FromA(TweenA(indicator, 1, 1), 0), 1), animated);
  }

  public void hide_indicator(bool animated)
  {
    // The field is cleared at once so a later show_indicator can set a new one, while the closure
    // still destroys this one after its fade.
    var i = indicator;
    indicator = null;
    AnimateAndThen(EaseOutSine(Delay(TweenA(i, 0.25f, 0), 0)), animated, 
        delegate { Destroy(i); });
  }

  /// <summary>
  /// Labeled cells report their stored colour value; any other cell takes the colour of its
  /// UIWidget.
  /// </summary>
  public Color color_of(OverlayCell cell)
  {
    OverlayLabeledCell cell_with_label = (cell as OverlayLabeledCell);
    return cell_with_label == null ? cell.gameObject.GetComponent<UIWidget>().color : RGB(cell_with_label.color);
  }

  /// <summary>
  /// Only body cells overlapping the visible band (-568 to 568) are animated in, rising from 1136
  /// below. Headers drop from above and footers rise from below. Each cell also swings from a
  /// random tilt of 15 to 36 degrees, either way, back to 0.
  /// </summary>
  public void Show(bool animated)
  {
    int num1 = cells.Count;
    List<OverlayCell> list = new List<OverlayCell>();
    for(int i=0; i < num1; i+=1)
    {
      OverlayCell cell = cells[i];
      float cell_height = cell.cellHeight;
      GameObject cell_object = cell.gameObject;
      float y = cell_object.transform.localPosition.y;
      float max = y + CELL_HEIGHT * cell_height / 2;
      float min = y - CELL_HEIGHT * cell_height / 2;
      if (-568 <= max && min <= 568)
        list.Add(cell);
    }
    int num2 = list.Count;
    for(int j=0; j < num2; j+=1)
    {
      int n = j;
      var cell = list[n];
      var cell_object = cell.gameObject;
      float y = cell_object.transform.localPosition.y;
      float r = UnityEngine.Random.Range(15f, 36f) * (UnityEngine.Random.Range(0f, 1f) >= 0.5 ? 1 : -1);
      // Staggered 0.05 s per index: with three visible body cells the delays are 0, 0.05 and 0.1,
      // and the header and footer loops continue from 0.15.
      Animate(Delay(EaseOutCubic(FromY(TweenY(cell_object, 0.3f, y), y - 1136)), 0.05f * n), animated);
      Animate(Delay(EaseOutBack(FromR(TweenR(cell_object, 0.4f, 0), r)), 0.05f * n), animated);
    }
    for(int k=0; k < header_cells.Count; k += 1)
    {
      // Headers are taken from last to first, so the one nearest the body moves first.
      int i1 = header_cells.Count - 1 - k;
      GameObject gameObject = header_cells[i1].gameObject;
      float y = gameObject.transform.localPosition.y;
      float r = UnityEngine.Random.Range(15f, 36f) * (UnityEngine.Random.Range(0f, 1f) >= 0.5 ? 1 : -1);
      Animate(Delay(EaseOutCubic(FromY(TweenY(gameObject, 0.3f, y), y + 1136)), 0.05f * (k + num2)), animated);
      Animate(Delay(EaseOutBack(FromR(TweenR(gameObject, 0.4f, 0), r)), 0.05f * (k + num2)), animated);
    }
    for(int m=0; m < footer_cells.Count; m += 1)
    {
      int i1 = m;
      GameObject gameObject = footer_cells[i1].gameObject;
      float y = gameObject.transform.localPosition.y;
      float r = UnityEngine.Random.Range(15f, 36f) * (UnityEngine.Random.Range(0f, 1f) >= 0.5 ? 1 : -1);
      Animate(Delay(EaseOutCubic(FromY(TweenY(gameObject, 0.3f, y), y - 1136)), 0.05f * (m + num2)), animated);
      Animate(Delay(EaseOutBack(FromR(TweenR(gameObject, 0.4f, 0), r)), 0.05f * (m + num2)), animated);
    }
  }

  /// <summary>
  /// Stops inertial scrolling so Update cannot move cells while they animate out.
  /// </summary>
  public void Hide(bool animated, Action callback)
  {
    scrolling = false;
    scroll_velocity = 0;
    if (is_highlighted)
    {
      hide_indicator(animated);
      hide_highlighted(animated, callback);
    }
    else
    {
      deactivate_cells();
      hide_normally(animated, callback);
    }
  }

  /// <summary>
  /// Headers slide up and footers slide down by 1136, staggered 0.025 s. Footers run in reverse
  /// index order, and visible body cells slide down in reverse order so the last one leaves first.
  /// </summary>
  public void hide_normally(bool animated, Action callback)
  {
    int num1 = header_cells.Count;
    for(int i=0; i<num1; i+=1)
    {
      GameObject gameObject = header_cells[i].gameObject;
      float y = gameObject.transform.localPosition.y;
      Animate(Delay(EaseInCubic(TweenY(gameObject, 0.2f, y + 1136)), 0.025f * i), animated);
    }
    int num2 = footer_cells.Count;
    for(int i=0; i<num2; i+=1)
    {
      GameObject gameObject = footer_cells[i].gameObject;
      float y = gameObject.transform.localPosition.y;
      Animate(Delay(EaseInCubic(TweenY(gameObject, 0.2f, y - 1136)), 0.025f * (num2 - 1 - i)), animated);
    }
    int count = cells.Count;
    var list = new List<OverlayCell>();
    for(int index=0; index < count; index+=1)
    {
      var cell = cells[index];
      float cell_height = cell.cellHeight;
      var go1 = cell.gameObject;
      float y = go1.transform.localPosition.y;
      float max = y + CELL_HEIGHT * cell_height / 2;
      float min = y - CELL_HEIGHT * cell_height / 2;
      if (-568 <= max && min <= 568)
        list.Add(cell);
    }
    int num3 = list.Count;
    for(int j=0; j<num3; j+=1)
    {
      int i = j;
      int num4 = num3 - 1 - i;
      var cell = list[i];
      GameObject go1 = cell.gameObject;
      float y = go1.transform.localPosition.y;
      // Only the first visible cell, whose delay is longest, carries the callback that destroys
      // every cell; if none are visible, the cells are destroyed and the callback runs at once.
      if (j == 0)
        AnimateAndThen(Delay(EaseInCubic(TweenY(go1, 0.2f, y - 1136)), 0.025f * num4), animated, new CompilerGenerated.jo(destroy_all_cells_and_then(cells, header_cells, footer_cells, callback)));
      else
        Animate(Delay(EaseInCubic(TweenY(go1, 0.2f, y - 1136)), 0.025f * num4), animated);
    }
    if (num3 == 0)
      destroy_all_cells_and_then(cells, header_cells, footer_cells, callback)();
  }

  /// <summary>
  /// Only the highlighted cell animates, spinning and shrinking to scale 0. The other cells were
  /// already pushed off-screen by layout_highlighted.
  /// </summary>
  public void hide_highlighted(bool animated, Action callback)
  {
    Animate(EaseInBack(TweenR(highlighted_cell.gameObject, 0.35f, RandomAbs(24f, 45))), animated);
    AnimateAndThen(EaseInBack(TweenS(highlighted_cell.gameObject, 0.35f, 0)), animated, 
                   new CompilerGenerated.jo(destroy_all_cells_and_then(cells, header_cells, footer_cells, callback)));
  }

  /// <summary>
  /// The closure destroys the objects of the lists passed in, not the fields current at run time,
  /// then empties those lists and runs the callback if one was given.
  /// </summary>
  public Action destroy_all_cells_and_then(List<OverlayCell> cells, List<OverlayCell> header_cells, List<OverlayCell> footer_cells, Action callback)
  {
    return delegate ()
    {
      foreach(OverlayCell cell in cells)
        Destroy(cell.gameObject);
      foreach(OverlayCell cell in header_cells)
        Destroy(cell.gameObject);
      foreach(OverlayCell cell in footer_cells)
        Destroy(cell.gameObject);
      cells.Clear();
      header_cells.Clear();
      footer_cells.Clear();
      if (callback != null)
        callback();
    };
  }

  /// <summary>
  /// is_highlighted and highlighted_cell are set first because show_indicator reads the colour and
  /// layout picks the highlighted mode from them. Scrolling is halted so Update does not fight the
  /// layout.
  /// </summary>
  public void StartHighlight(OverlayCell cell, bool animated)
  {
    is_highlighted = true;
    highlighted_cell = cell;
    deactivate_cells();
    show_indicator(animated);
    scrolling = false;
    scroll_velocity = 0;
    layout(animated);
  }

  /// <summary>
  /// The scroll value is untouched, so normal layout returns the body to its earlier scroll
  /// position.
  /// </summary>
  public void EndHighlight(bool animated)
  {
    is_highlighted = false;
    highlighted_cell = null;
    activate_cells();
    hide_indicator(animated);
    layout(animated);
  }

  public void call_when_closed(Action f)
  {
    if (close_callbacks == null)
      close_callbacks = new List<Action>();
    close_callbacks.Add((Action)(object)f);
  }

  /// <summary>
  /// Requests closing only; registered close callbacks and closeHandler run in Closed.
  /// </summary>
  public override void Close()
  {
    if (closeRequestedHandler != null)
      closeRequestedHandler(this);
  }

  /// <summary>
  /// Callbacks from call_when_closed run in the order they were added, before closeHandler.
  /// </summary>
  public void Closed()
  {
    if (close_callbacks != null)
    {
      foreach(var handler in close_callbacks)
        handler();
    }
    if (closeHandler != null)
      closeHandler(this);
  }

  /// <summary>
  /// Hide captures the current lists for destruction, clear starts fresh ones for Prepare to fill,
  /// and Show animates the new cells.
  /// </summary>
  public void Reload(bool animated)
  {
    Hide(animated, null);
    clear();
    Prepare();
    Show(animated);
  }

  /// <summary>
  /// totalDelta is the drag accumulated since the touch began, so scroll is the start value plus
  /// that total rather than a running sum.
  /// </summary>
  public void cell_drag_handler()
  {
    if (use_scroll)
    {
      if (!scrolling)
      {
        scrolling = true;
        scroll_start = scroll;
        scroll_prev_delta = 0;
        scroll_velocity = 0;
      }
      float delta_y = UICamera.currentTouch.totalDelta.y;
      // Smooths each frame's movement: from velocity 0, a delta moving 0 to 10 gives 6, and a
      // further move to 20 gives 6 + (10 - 6) * 0.6 = 8.4.
      scroll_velocity = scroll_velocity + ((delta_y - scroll_prev_delta - scroll_velocity) * 0.6f);
      scroll_prev_delta = delta_y;
      scroll = scroll_start + delta_y;
      layout(false);
    }
  }

  /// <summary>
  /// Releasing the touch ends the drag, so Update's inertia takes over with the last velocity.
  /// </summary>
  public void cell_press_handler(bool active)
  {
    if (use_scroll && !active && scrolling)
      scrolling = false;
  }

  /// <summary>
  /// After a drag, each frame adds the velocity plus a pull of 30% of any overshoot past 0 or past
  /// the upper limit. Example: scroll -20 with velocity 4 moves by 6 + 4 = 10 to -10, and the
  /// velocity becomes 3.
  /// </summary>
  public override void Update()
  {
    if (use_scroll)
    {
      if (!scrolling && scroll_velocity != 0)
      {
        float n = 0;
        if (scroll < 0)
          n += scroll * -0.3f;
        if (scroll >= scroll_contents_h - scroll_visible_h)
          n += (scroll - (scroll_contents_h - scroll_visible_h)) * -0.3f;
        n += scroll_velocity;
        scroll += n;
        scroll_velocity *= 0.75f;
        // Motion stops once a frame's step is under 0.1.
        if (Mathf.Abs(n) < 0.1f)
          scroll_velocity = 0;
        layout(false);
      }
      culling();
    }
  }

  /// <summary>
  /// Body cells wholly outside the ±568 band get alpha 0 and the rest get 1; this runs only when
  /// scrolling is in use.
  /// </summary>
  public void culling()
  {
    int count = cells.Count;
    for(int index=0; index<count; index+=1)
    {
      OverlayCell cell = cells[index];
      float height = cell.cellHeight;
      GameObject gameobject = cell.gameObject;
      float y = gameobject.transform.localPosition.y;
      float max = y + CELL_HEIGHT * height / 2;
      float min = y - CELL_HEIGHT * height / 2;
      bool flag = (-568 <= max) && (min <= 568);
      gameobject.GetComponent<UIWidget>().alpha = !flag ? 0f : 1f;
    }
  }

  public Action<OverlayBase> closeRequestedHandler;
  public Action<OverlayBase> closeHandler;
  protected List<OverlayCell> cells;
  protected List<OverlayCell> header_cells;
  protected List<OverlayCell> footer_cells;
  protected bool is_highlighted;
  protected OverlayCell highlighted_cell;
  protected GameObject indicator;
  protected bool use_scroll;
  /// <summary>
  /// Body offset used by layout_normally; the valid range is 0 to scroll_contents_h -
  /// scroll_visible_h.
  /// </summary>
  protected float scroll;
  protected float scroll_contents_h;
  protected float scroll_visible_h;
  protected bool scrolling;
  /// <summary>
  /// Scroll value when the current drag began.
  /// </summary>
  protected float scroll_start;
  /// <summary>
  /// Drag total at the previous frame, used to get the per-frame movement.
  /// </summary>
  protected float scroll_prev_delta;
  protected float scroll_velocity;
  protected List<Action> close_callbacks;
}
