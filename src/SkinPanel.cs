/*
 * An item of the store's scroll: its place among its siblings is the place of its skin in
 * PlayerData.Skins, as StorePanel snaps to a skin's Id - 1.
 */
using UnityEngine;

public class SkinPanel : MonoBehaviour
{
    public Skin skin { get { return PlayerData.Skins[transform.GetSiblingIndex()]; } }
}
