/*
 * Makes the floating prompts: a "+gold" label that rises from where gold was earned and is then
 * removed. AddGoldTxt is the hidden template that each prompt is cloned from.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PromptManager : MonoBehaviour
{
    public TextMeshProUGUI AddGoldTxt;

    public static PromptManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void CreateAddGold(Transform parent, int addGold)
    {
        var obj = Instantiate(AddGoldTxt.gameObject, parent);
        obj.GetComponent<TextMeshProUGUI>().text = "+" + addGold;
        obj.SetActive(true);
        obj.transform.DOLocalMoveY(80, 0.8f).onComplete = () => Destroy(obj);
    }
}
