/*
 * Makes sure a menu manager exists. Start (when createOnStart is set) or a direct call reuses any
 * object tagged as the menu controller. If there is none, it instantiates the menuManager prefab
 * and renames it. Either object is returned.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{

    private const string MENU_MANAGER_PREFAB_NAME = "pb_menu_manager_pf";

    public GameObject menuManager;

    public bool createOnStart = true;

    /** Overridable Unity methods goes here */
    private void Start()
    {
        if (createOnStart)
        {
            CreateMenuManager();
        }
    }

    public GameObject CreateMenuManager()
    {
        GameObject gameManager = GameObject.FindGameObjectWithTag(Definitions.MENU_CONTROLLER_TAG);
        if (gameManager == null)
        {
            gameManager = Instantiate(menuManager) as GameObject;
            gameManager.name = MENU_MANAGER_PREFAB_NAME;
        }

        return gameManager;
    }

}
