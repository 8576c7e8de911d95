/*
 * Displays OrderManager's current order: a ring sprite looked up by shape and metal, a gem sprite,
 * descriptive text and the reward. It subscribes to OnOrderChanged only while enabled and
 * refreshes at once on enable, so a panel opened later still shows the latest order.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OrderUI : MonoBehaviour
{
    public OrderManager orderManager;

    public RingVisualDatabase ringDB; 
    public GemVisualDatabase gemDB;   

    public Image ringImage;           
    public Image gemImage;         

    public TMP_Text orderText;        
    public TMP_Text rewardText;     

    void OnEnable()
    {
        if (orderManager != null)
            orderManager.OnOrderChanged += Refresh;

        Refresh();
    }

    void OnDisable()
    {
        if (orderManager != null)
            orderManager.OnOrderChanged -= Refresh;
    }

    string ShapeName(int shapeId)
    {
        // Only IDs 1 to 3 have names; any other ID is shown with its number.
        switch (shapeId)
        {
            case 1: return "Thick";
            case 2: return "Wonky";
            case 3: return "Thin";
            default: return $"Unknown ({shapeId})";
        }
    }

    public void Refresh()
    {
        if (orderManager == null) return;

        int shape = orderManager.currentShapeId;
        ItemType metal = orderManager.currentMetal;
        ItemType gem = orderManager.currentGem;
        int reward = orderManager.currentRewardCoins;

        if (ringImage != null && ringDB != null)
        {
            Sprite ringSprite = ringDB.GetSprite(shape, metal);
            ringImage.sprite = ringSprite;
            // The image is hidden when the database has no sprite, instead of showing an empty
            // image.
            ringImage.enabled = ringSprite != null;
            ringImage.preserveAspect = true;
        }

        if (gemImage != null && gemDB != null)
        {
            Sprite gemSprite = gemDB.Get(gem);
            gemImage.sprite = gemSprite;
            gemImage.enabled = gemSprite != null;
            gemImage.preserveAspect = true;

            // The gem image does not catch pointer events, so it never blocks clicks meant for
            // controls beneath it.
            gemImage.raycastTarget = false;
        }

        if (orderText != null)
            orderText.text = $"Shape: {ShapeName(shape)}\nMetal: {metal}\nGem: {gem}";

        if (rewardText != null)
            rewardText.text = $"Reward: {reward}";
    }
}
