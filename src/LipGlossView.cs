using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lipstick pop-up: once shown, the pointer paints on lisptickPaint; the close button raises
/// OnClose(this), so the bedroom can copy the mouth (painter, sticker, diamonds), then hides.
/// </summary>
public class LipGlossView : PopView
{
    public Button btnClose;
    public Transform mouthContainer;
    public RenderTexturePainter lisptickPaint;
    public SpriteRenderer sticker;

    public new event System.Action<LipGlossView> OnClose;

    bool m_canPaint;

    protected override void Start()
    {
        base.Start();
        OnShowEnd += () =>
        {
            m_canPaint = true;
        };
        btnClose.onClick.AddListener(Close);
    }

    void Update()
    {
        if (!m_canPaint)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            lisptickPaint.Drawing(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            lisptickPaint.EndDraw();
        }
    }

    void Close()
    {
        m_canPaint = false;
        if (OnClose != null)
        {
            OnClose(this);
        }
        hide();
    }
}
