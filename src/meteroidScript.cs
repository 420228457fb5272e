using UnityEngine;

/// <summary>
/// A meteor of the Room 206 bonus game: SM_Room206BonusManager spawns it and sets itself as parentID;
/// a touch on the meteor counts as one pick of the bonus game and takes the meteor away.
/// </summary>
public class meteroidScript : MonoBehaviour
{
    public SM_Room206BonusManager parentID;

    private tk2dUIItem item;

    void Awake()
    {
        item = GetComponent<tk2dUIItem>();
        if (item != null)
            item.OnClick += MeteroidPressed;
    }

    void OnDestroy()
    {
        if (item != null)
            item.OnClick -= MeteroidPressed;
    }

    public void MeteroidPressed()
    {
        if (parentID == null)
            return;

        parentID.MeteroidItem();
        Destroy(gameObject);
    }
}
