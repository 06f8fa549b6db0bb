/*
 * Makes a weapon icon in the backpack UI draggable between the two weapon slots. Dropping it on
 * the other slot, or on the other icon, swaps the backpack's two weapons and tells WeaponManager
 * to re-equip. Dropping it on the playerUI background discards the weapon; any other drop puts the
 * icon back. pos holds the icon's 1-based slot number and is kept in step with every swap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class gun_UI_Control : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    [SerializeField]
    private Image img;
    [HideInInspector]
    private weaponLibrary.weaponname objname;
    [HideInInspector]
    public int pos;
    [HideInInspector]
    public string soursename;
    private Transform commonParent;

    public void setUp(weaponLibrary.weaponname name, string sourname, int position)
    {
        objname = name;
        soursename = sourname;
        pos = position;
        // Needs a PlayerUI ancestor whose weaponsUIDictionary has a sprite for this weapon.
        img.sprite = GetComponentInParent<PlayerUI>().weaponsUIDictionary[objname];
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        commonParent = transform.parent;
        // Moving the icon up to its great-grandparent lifts it out of its slot for the drag.
        // Turning raycast blocking off lets the pointer raycast see what lies under the icon,
        // which OnEndDrag relies on.
        transform.SetParent(transform.parent.parent.parent);
        transform.position = eventData.position;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }


    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject?.name == "qiang1" || eventData.pointerCurrentRaycast.gameObject?.name == "qiang2")
        {
            if (eventData.pointerCurrentRaycast.gameObject.name == "qiang1")
            {
                // Dropping back onto the slot it came from leaves the backpack alone; only a drop
                // on the other slot swaps.
                if (eventData.pointerCurrentRaycast.gameObject.name != commonParent.name)
                {
                    pos = 1;
                    GetComponentInParent<PlayerUI>().getPackComponent().ChangeWeaponOption();
                }
            }
            if (eventData.pointerCurrentRaycast.gameObject.name == "qiang2")
            {
                if (eventData.pointerCurrentRaycast.gameObject.name != commonParent.name)
                {
                    pos = 2;
                    GetComponentInParent<PlayerUI>().getPackComponent().ChangeWeaponOption();
                }
            }
            transform.SetParent(eventData.pointerCurrentRaycast.gameObject.transform);
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            GetComponentInParent<PlayerUI>().getWeaponManagerComponent().UISwitchWeapon();
            // Each branch that changes the slots raises PackToLook.ToUpdate.
            PackToLook.ToUpdate = true;
        }
        else if (eventData.pointerCurrentRaycast.gameObject?.name == "gun_Image(Clone)")
        {
            // Swapping with the other icon exchanges both their parents and their pos values, then
            // swaps the backpack once.
            transform.SetParent(eventData.pointerCurrentRaycast.gameObject.transform.parent);
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
            eventData.pointerCurrentRaycast.gameObject.transform.SetParent(commonParent);
            eventData.pointerCurrentRaycast.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.2f);
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            int cpos = pos;
            pos = eventData.pointerCurrentRaycast.gameObject.GetComponent<gun_UI_Control>().pos;
            eventData.pointerCurrentRaycast.gameObject.GetComponent<gun_UI_Control>().pos = cpos;
            GetComponentInParent<PlayerUI>().getWeaponManagerComponent().UISwitchWeapon();
            GetComponentInParent<PlayerUI>().getPackComponent().ChangeWeaponOption();
            PackToLook.ToUpdate = true;
        }
        //扔掉物品
        else if (eventData.pointerCurrentRaycast.gameObject?.name == "playerUI")
        {
            // pos is 1-based while GiveupWeapon takes a 0-based index, so slot 2 discards index 1.
            GetComponentInParent<PlayerUI>().getWeaponManagerComponent().GiveupWeapon(pos-1);
            Destroy(gameObject);
            PackToLook.ToUpdate = true;
        }
        else
        {
            // Any other target, or none, returns the icon to its original slot.
            transform.SetParent(commonParent);
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0), 0.2f);
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }
    

}
