/*
 * Fills one reward cell from RewardItemViewController: Init reads the item count and sprite for
 * the given index. The count shows as "×" and the number, e.g. 3 gives "×3".
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RewardItem : MonoBehaviour
{
    [SerializeField]
    private Image mItemImage;

    [SerializeField]
    private TextMeshProUGUI mItemCountText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init(int index)
    {
        int itemCount = Singleton<RewardItemViewController>.Instance.GetItemCountByIndex(index);
        StringBuilder sb = new StringBuilder();
        sb.Append("×").Append(itemCount);
        mItemCountText.text = sb.ToString();

        Sprite itemSprite = Singleton<RewardItemViewController>.Instance.GetItemSpriteByIndex(index);
        mItemImage.sprite = itemSprite;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
