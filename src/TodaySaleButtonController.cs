/*
 * A sale button that removes itself on enable when neither the sale popup nor the armor sale
 * notification is available, and that opens whichever one is available when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TodaySaleButtonController : MonoBehaviour
{
    static int count = 0;

    void Awake()
    {
    }

    void OnEnable()
    {
        bool popup = SalePopupController.isHasSale();
        bool noti = BuyArmorNotificationController.isSaleNotification();

        if (!popup && !noti)
        {
            Destroy(gameObject);
            return;
        }
    }

    public void buttonClicked()
    {
        bool popup = SalePopupController.isHasSale();
        bool noti = BuyArmorNotificationController.isSaleNotification();

        if (popup && noti)
        {
            // When both are available, clicks alternate between popup and notification. count is
            // static, so all instances share it, and it advances on every click, including clicks
            // with only one option.
            if (count % 2 == 0)
            {
                SalePopupController.showSalePopup(false);
            }
            else
            {
                BuyArmorNotificationController.ShowSaleNotification();
            }
        }
        else if (popup)
        {
            SalePopupController.showSalePopup(false);
        }
        else if (noti)
        {
            BuyArmorNotificationController.ShowSaleNotification();
        }
        count++;
    }
}
