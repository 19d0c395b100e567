/*
 * Holds one gift slot as read from JSON and parses its status text into GiftSlotStatus. A failed
 * parse is logged.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GiftSlot {
    public int slot;
    public int active_gift_id;
    public string activated_time;
    public string status;
    public GiftSlotStatus slot_status;
    public string gift_name;
    public string image;
    public int unlock_time;

    public static GiftSlot CreateFromJSON(string jsonString) {
        GiftSlot giftSlot = null;
        try {
            giftSlot = JsonUtility.FromJson<GiftSlot>(jsonString);
            // An unknown or null status throws. The slot is still returned, with slot_status at
            // its default.
            giftSlot.slot_status = (GiftSlotStatus)Enum.Parse(typeof(GiftSlotStatus), giftSlot.status);
        } catch (Exception e) {
            Debug.Log(e);
        }
        return giftSlot;
    }
}
