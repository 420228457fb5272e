/*
 * Wraps a GameObject that carries an EasyFontTextMesh. moveY waits half a second, then eases the
 * object down to world y -1 over ten seconds. After that, destroyed fades it out over one second,
 * and afterDestroyed removes it one more second later.
 */
using UnityEngine;

public class BonusFigure
{
    private GameObject _go;

    public BonusFigure(GameObject go)
    {
        _go = go;          
    }

    public string text
    {
        set
        {
            _go.GetComponent<EasyFontTextMesh>().Text = value;
        }
    }

    public GameObject go
    {
        get
        {
            return _go;
        }
    }
    
    public void destroyed()
    {
        LeanTween.alpha(_go, 0f, 1f).setOnComplete(afterDestroyed);
    }

    public void moveY()
    {
        LeanTween.moveY(_go, -1f, 10f).setEase(LeanTweenType.easeInQuad).setDelay(0.5f).setOnComplete(destroyed);
    }

    public void afterDestroyed()
    {
        GameObject.Destroy(_go, 1f);
    }
}
