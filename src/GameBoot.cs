/*
 * Starts the game. Its Awake adds the data and resource managers, which load the saved data before
 * any screen's Awake runs; its Start, once the scene has loaded, shows the start screen.
 */
using UnityEngine;
using ZY;

public class GameBoot : MonoBehaviour
{
    private void Awake()
    {
        gameObject.AddComponent<DataManager>();
        gameObject.AddComponent<ShopDataManager>();
        gameObject.AddComponent<AudioManager>();
        gameObject.AddComponent<EquipmentDataManager>();
        gameObject.AddComponent<EquipmentResManager>();
        gameObject.AddComponent<SceneMgr>();
    }

    private void Start()
    {
        SceneMgr.Instance.SwitchToScene(EnumSceneID.START);
    }
}
