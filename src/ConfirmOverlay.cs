/// <summary>
/// Shows a confirmation prompt made of a message cell followed by an OK and a Cancel button. Their
/// clicks call the single confirmHandler with this overlay and true or false respectively. The
/// message and both button labels are kept in fields and, once Prepare has built the cells, are
/// also pushed to those cells, so they may be set before or after Prepare. Initialize supplies
/// default texts, and PositiveIsDanger recolours the OK cell, so it needs Prepare to have run
/// first.
/// </summary>
[System.Serializable]
public class ConfirmOverlay : OverlayBase {
	public CompilerGenerated.jv confirmHandler;
	protected string message_value;
	protected OverlayTextCell message_cell;
	protected string positive_label_text;
	protected string negative_label_text;
	protected OverlayButtonCell ok_cell;
	protected OverlayButtonCell cancel_cell;
	public ConfirmOverlay() {
	}
	public string message {
		get {
			return (this.message_value);
		}
		set {
			this.message_value = value;
			// Before Prepare the cell is still null, so the value is only stored; Prepare reads it
			// back through the getter when it builds the cell.
			if (!(this.message_cell == null)) {
				this.message_cell.Text(value);
			}
		}
	}
	public string positiveLabelText {
		get {
			return (this.positive_label_text);
		}
		set {
			this.positive_label_text = value;
			if (!(this.ok_cell == null)) {
				this.ok_cell.LabelText(value);
			}
		}
	}
	public string negativeLabelText {
		get {
			return (this.negative_label_text);
		}
		set {
			this.negative_label_text = value;
			if (!(this.cancel_cell == null)) {
				this.cancel_cell.LabelText(value);
			}
		}
	}
	public override void Initialize() {
		ConfirmOverlay self = this;
		self.Message("Confirm");
		self.PositiveLabelText(I18NModule._("OK"));
		self.NegativeLabelText(I18NModule._("Cancel"));
	}
	public override void Prepare() {
		ConfirmOverlay self = this;
		this.@add(self.message_cell = self.make_text(self.message));
		this.@add(self.ok_cell = self.make_ok().LabelText(self.positiveLabelText).ClickHandler(delegate { this.ok_click_handler(); }));
		this.@add(self.cancel_cell = self.make_close().LabelText(self.negativeLabelText).ClickHandler(delegate { this.cancel_click_handler(); }));
	}
	public void ok_click_handler() {
		// With no handler assigned, the click does nothing here.
		if (!(this.confirmHandler == null)) {
			this.confirmHandler(this, true);
		}
	}
	public void cancel_click_handler() {
		if (!(this.confirmHandler == null)) {
			this.confirmHandler(this, false);
		}
	}
	public ConfirmOverlay Message(string m) {
		ConfirmOverlay self = this;
		self.message = m;
		return this;
	}
	public ConfirmOverlay PositiveLabelText(string s) {
		ConfirmOverlay self = this;
		self.positiveLabelText = s;
		return this;
	}
	public ConfirmOverlay NegativeLabelText(string s) {
		ConfirmOverlay self = this;
		self.negativeLabelText = s;
		return this;
	}
	public ConfirmOverlay ConfirmHandler(CompilerGenerated.jv f) {
		this.confirmHandler = f;
		return this;
	}
	public ConfirmOverlay PositiveIsDanger() {
		this.ok_cell.Color(14833484).LabelColor(208725);
		return this;
	}
}
