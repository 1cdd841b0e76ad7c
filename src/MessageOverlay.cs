/*
 * Shows a message with a close button whose label and handler can be set fluently. Each property
 * stores its value and, once Prepare has made the cells, also updates the visible cell. This lets
 * them be set before or after Prepare.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class MessageOverlay : OverlayBase
{
    protected string message_value;
    protected OverlayTextCell message_cell;
    protected string close_label_text;
    protected OverlayButtonCell close_cell;
    public MessageOverlay() {
    }
    public string message {
        get {
            return this.message_value;        
        }
        set {
            this.message_value = value;
            if (this.message_cell != null) this.message_cell.Text(value);
        }
    }
    public string closeLabelText {
        get {
            return this.close_label_text;
        }
        set {
            this.close_label_text = value;
            if (this.close_cell != null) this.close_cell.LabelText(value);
        }
    }
    public override void Initialize()
    {
        // These are defaults for the message and close label. Any later Message or CloseLabelText
        // call replaces them.
        this.Message("Message");
        this.CloseLabelText(I18NModule._("Close"));
    }
    public override void Prepare()
    {
        // The cells are kept so later property sets change what is shown.
        this.add(this.message_cell = this.make_text(message));
        this.footer(this.close_cell = this.make_close().LabelText(close_label_text));
    }

    public MessageOverlay Message(string m)
    {
        this.message = m;
        return this;
    }
    public MessageOverlay CloseLabelText(string s)
    {
        this.closeLabelText = s;
        return this;
    }

    public MessageOverlay CloseHandler(UnityEngine.Events.UnityAction f)
    {
        // The overlay argument passed on close is dropped; the handler takes none.
        this.closeHandler = o => f();
        return this;
    }

}
