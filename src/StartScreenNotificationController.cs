/*
 * Rotates through six start-screen prompts, showing at most one per call. Each entry pairs a show
 * action with a count function. ShowNotification walks the saved queue order, starting just after
 * the last shown entry, and shows the first entry whose count is positive. The last shown position
 * lives in a static field, so rotation restarts each session, while the queue order is kept in
 * PlayerPrefs as JSON.
 */
using System;
using System.Linq;
using UnityEngine;

public static class StartScreenNotificationController
{
    static string StartScreenNotificationKey = "SSN";

    static bool initialized = false;
    public static void InitNotification()
    {
        // Only sets the flag; a second call does nothing.
        if (!initialized)
        {
            initialized = true;
        }
    }
    /// <summary>
    /// Queue entries are indexes into this array, so they must stay between 0 and 5.
    /// </summary>
    public static NotificationInfo[] Notifications = new NotificationInfo[]
    {
        new NotificationInfo()
        {
            NotificationPrefKey = "N_SP",
            ShowNotification = (count) => {
                SalePopupController.showSalePopup(false);
            },
            NotificationCount = ()=> SalePopupController.isHasSale() ?1:0

        },
        new NotificationInfo()
        {
            NotificationPrefKey = "N_RA",
            ShowNotification = (count) => {
                RemoveAdsPopupController.ShowPopup();
            },
            NotificationCount = ()=>RemoveAdsPref.IsAdRemoved() ?0:1

        },
        new NotificationInfo()
        {
            NotificationPrefKey = "N_BC",
            ShowNotification = (count) => {
                BuyArmorNotificationController.ShowNotification();
            },
            NotificationCount = ()=> BuyArmorNotificationController.GetNotificationLength()
        },
        new NotificationInfo()
        {
            NotificationPrefKey = "N_FP",
            ShowNotification = (count) => {
                FreeVideoBenefitController.ShowNotification();
            },
            NotificationCount = ()=> FreeVideoBenefitController.isAvailable()? 1:0

        },        new NotificationInfo()
        {
            NotificationPrefKey = "N_NC",
            ShowNotification = (count) => {
                CharacterFreeTrialController.ShowNotification();
            },
            NotificationCount = ()=> CharacterFreeTrialController.getNotificationCount()

        },
        new NotificationInfo()
        {
            NotificationPrefKey = "N_DC",
            ShowNotification = (count) => {
                DuplicateCoinNotificationController.ShowNotification();
            },
            NotificationCount = ()=> DuplicateCoinNotificationController.isNotificationAvailable()?1:0

        }
    };

    public class NotificationInfo
    {
        public string NotificationPrefKey;
        public Action<int> ShowNotification;
        public Func<int> NotificationCount;

        /// <summary>
        /// These read and write a per-entry integer under the entry's own key, separate from the
        /// queue.
        /// </summary>
        public int getCount()
        {
            return PlayerPrefs.GetInt(NotificationPrefKey, 0);
        }

        public void setCount(int Count)
        {
            PlayerPrefs.SetInt(NotificationPrefKey, Count);
            PlayerPrefs.Save();
        }
    }

    [Serializable]
    public class QueueArray
    {
        public int[] value;
    }
    /// <summary>
    /// Position in the queued array of the last shown notification, or -1 before any has been shown
    /// this session.
    /// </summary>
    static int count = -1;

    public static int[] GetNotificationQueue()
    {
        InitNotification();
        // When nothing is saved, the queue is 0 through 5, the array's own order.
        return JsonUtility.FromJson<QueueArray>(PlayerPrefs.GetString(StartScreenNotificationKey + "queue", "{\"value\":[0,1,2,3,4,5]}")).value;
    }

    public static void SetNotificationQueue(int[] queue)
    {
        PlayerPrefs.SetString(StartScreenNotificationKey + "queue", JsonUtility.ToJson(new QueueArray() { value = queue }));
        PlayerPrefs.Save();
    }

    public static void ShowNotification()
    {
        var queue = GetNotificationQueue();
        var queuedNotifications = queue.Select((int index) => Notifications[index]).ToArray();
        // With the default queue of six and count at -1, the loop checks all six entries starting
        // at 0. After a show it checks only the other five, starting after the last one. Example:
        // count 4 visits 5, 0, 1, 2, 3.
        for (int i = 1; i < queuedNotifications.Length + (count < 0 ? 1 : 0); i++)
        {
            int index = (count+i) % queuedNotifications.Length;
            var NotificationCount = queuedNotifications[index].NotificationCount();
            Debug.Log("Show notification" + count + "_"+ NotificationCount);
            if (NotificationCount > 0)
            {
                // The action receives a random integer from 0 to NotificationCount minus 1.
                queuedNotifications[index].ShowNotification.Invoke(UnityEngine.Random.Range(0, NotificationCount));
                // Stores the position within the queue, not the Notifications index, so the next
                // call resumes from here.
                count = index;
               
                return;
            }
        }
        Debug.Log("Show nothing");
    }
}
