/*
 * Declares callback types by signature alone: most return nothing, kk yields a UITweener, kl
 * compares two Boo hashes as an int, and kt maps a PuzzleNewUnitOverlay to a PuzzleUnitOverlay.
 */
namespace CompilerGenerated
{
    /// <summary>
    /// The click handler type of Button and Scenes.SceneButton.
    /// </summary>
    public delegate void jo();
    public delegate void jp(object arg0);
    public delegate void jr(int arg0);
    public delegate void js(string arg0);
    public delegate void jt(Boo.Lang.List<global::IAPProduct> arg0);
    public delegate void ju(bool arg0);
    public delegate void jv(global::ConfirmOverlay arg0, bool arg1);
    public delegate void jw(global::OverlayLabeledButtonCell arg0);
    public delegate void jx(global::OverlayBase arg0);
    public delegate void jy();
    public delegate void jz(global::PuzzleOverlayBase arg0);
    public delegate void ka(global::PuzzleUnitDetailOverlay arg0);
    public delegate void kf(global::Piece arg0);
    public delegate void kh(global::Unit arg0);
    /// <summary>
    /// Its only argument is itself a jo callback.
    /// </summary>
    public delegate void ki(jo arg0);
    public delegate global::UITweener kk();
    public delegate int kl(Boo.Lang.Hash arg0, Boo.Lang.Hash arg1);
    public delegate global::PuzzleUnitOverlay kt(global::PuzzleNewUnitOverlay arg0);
    public delegate void le(object arg0, object arg1);
    public delegate void __n0a916e39d6423b1cd647c7fc(int arg0);
}
