/*
 * Shows a 0–100 percentage by tweening progressBar's scale on one axis to 0–1 over half a second;
 * reset sets that axis straight to empty.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Progressor : MonoBehaviour
{
    public enum ProgressorType
    {
        Horizontal,
        Vertical,
    }

    public Transform progressBar;
    public ProgressorType progressorType;
    public void setProgress(float _progress)
    {
        // Out-of-range values are clamped, so 150 gives scale 1.0 and -5 gives 0, while 45 gives
        // 0.45.
        if (_progress < 0)
        {
            _progress = 0;
        }
        else if (_progress > 100)
        {
            _progress = 100;
        }
        // Killing the running tween lets a rapid second call start again from the current scale.
        progressBar.transform.DOKill();
        if (progressorType == ProgressorType.Horizontal)
        {
            progressBar.transform.DOScaleX( _progress / 100 , 0.5f);
        }
        else
        {
            progressBar.transform.DOScaleY(_progress / 100 , 0.5f);
        }
    }
    public void reset()
    {
        if (progressorType == ProgressorType.Horizontal)
        {
            progressBar.transform.localScale = new Vector3(0, 1, 1);
        }
        else
        {
            progressBar.transform.localScale = new Vector3(1, 0, 1);
        }
    }
}
