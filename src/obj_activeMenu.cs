/*
 * Awake caches the animator and the alien, control and menu scripts found by tag, then holds the
 * alert on its first frame. showActions turns the alien toward this object, copies the linked
 * cell's or tool's captive into both control and menu, asks control for the menu details and sets
 * the key mode to this menu's type. actionWithClickPanel and beClickedDone form a pair: the first
 * brightens the linked light and clears the menu, the second dims it and lets control run the
 * action.
 */
using UnityEngine;

/// <summary>
/// An object the alien can use: entering it shows its alert, confirming on it opens its menu or
/// talk at hasLocation. A cell or a tool hands its captive to the menus.
/// </summary>
public class obj_activeMenu : MonoBehaviour
{
    [Header("菜单")]
    public string menuName;
    public Total_keysCheck.ObjTypes menuType = Total_keysCheck.ObjTypes.Action;
    public Vector2 hasLocation;
    [Header("关联物体")]
    public obj_clickit clickObj;
    public obj_cells cell;
    public obj_tools tool;
    public bool isForTools;
    public bool isForCook;
    public bool isForBed;
    [Header("当前属性")]
    public bool isAlertShowed;
    Animator animator;
    ufo_Alien alien;
    Total_gameControl total_Game;
    obj_menuUI menu;
    void Awake()
    {
        animator = GetComponent<Animator>();
        alien = GameObject.FindGameObjectWithTag("alien").GetComponent<ufo_Alien>();
        total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        menu = GameObject.FindGameObjectWithTag("menuTalkUI").GetComponent<obj_menuUI>();
        showNoAlert();
    }
    public void showAlert()
    {
        isAlertShowed = true;
        animator.Play("alert", 0, 0f);
        animator.speed = 1;
    }
    public void showNoAlert()
    {
        isAlertShowed = false;
        animator.Play("alert", 0, 0f);
        // Speed 0 keeps the alert on frame 0, which GameScene.Screen leaves out.
        animator.speed = 0;
    }
    public void showActions()
    {
        alien.showTurnInAction(transform.localPosition.x);
        // A cell takes priority over isForTools when both are set; with neither, the current girl
        // stays as it was.
        if (cell)
        {
            total_Game.currentGirl = cell.girlInCell;
            menu.currentGirl = cell.girlInCell;
        }
        else if (isForTools)
        {
            total_Game.currentGirl = tool.girlInTool;
            menu.currentGirl = tool.girlInTool;
        }
        total_Game.getMenuDetails(menuName, menuType, hasLocation);
        total_Game.keyCheck.currentObjType = menuType;
    }
    public void showNoActions()
    {
        menu.setClear();
        showNoAlert();
    }
    public void actionWithClickPanel()
    {
        if (clickObj)
        {
            clickObj.toBigLight();
        }
        menu.setClear();
    }
    /// <summary>
    /// Called by the alien's clickDone animation event.
    /// </summary>
    public void beClickedDone()
    {
        if (clickObj)
        {
            clickObj.toSmallLight();
        }
        total_Game.doAction();
    }
}
