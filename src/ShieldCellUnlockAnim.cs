/*
 * Forwards the end of the shield unlock animation to its ShieldCell.
 */
using UnityEngine;

public class ShieldCellUnlockAnim : MonoBehaviour
{
    public ShieldCell ShieldCell;

    public void PlayAnimEnd()
    {
        ShieldCell.PlayUnlockAnimEnd();
    }
}
