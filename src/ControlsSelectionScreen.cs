/*
 * Pages through the debug panel prefabs in panels, keeping one live instance at a time. Start
 * hooks all four buttons to one handler, logs any that is unassigned, then spawns the panel at the
 * current index. Next and prev move the index and respawn; the old panel's changes are applied
 * before it is destroyed. Back applies and destroys the live panel. Reset sets defaults on every
 * array entry and destroys the live panel without applying. Both then go to boost selection in
 * arcade mode and to the main menu otherwise.
 */
using UnityEngine;

public class ControlsSelectionScreen : PolarBowlerMenuScreen 
{
	public FPLUIButton backButton;		
	public FPLUIButton nextButton;		
	public FPLUIButton prevButton;		
	public FPLUIButton resetButton;

	public DebugPanel[] panels;
	
	private DebugPanel _currentPanel;
	private int _currentPanelIndex = 0;
	
	// Unity events
	public override void Start()
	{
        if (backButton)
        {
            backButton.OnClick += OnButtonPressedDelegate;
        }
        else
        {
            Debug.Log("The back button of the screen has not been assigneed");
        }

		
        if (nextButton)
        {
            nextButton.OnClick += OnButtonPressedDelegate;
        }
        else
        {
            Debug.Log("The next button of the screen has not been assigneed");
        }
		
        if (prevButton)
        {
            prevButton.OnClick += OnButtonPressedDelegate;
        }
        else
        {
            Debug.Log("The prev button of the screen has not been assigneed");
        }
		
        if (resetButton)
        {
            resetButton.OnClick += OnButtonPressedDelegate;
        }
        else
        {
            Debug.Log("The reset button of the screen has not been assigneed");
        }
		
		InstatiateCurrentPanel();
		
		base.Start();
	}
	
	void InstatiateCurrentPanel()
	{
		// Wraps the index: with 3 panels, next from 2 gives 3, reset to 0; prev from 0 gives -1,
		// set to 2. With an empty array nothing is spawned and _currentPanel stays null.
		if (_currentPanelIndex >= panels.Length)
		{
			_currentPanelIndex = 0;
		}
		else if (_currentPanelIndex < 0)
		{
			_currentPanelIndex = panels.Length - 1;
		}
		if (panels.Length > 0 && _currentPanelIndex < panels.Length)
		{
			if (_currentPanel)
			{
				// Edits are applied before destruction, so paging keeps them.
				_currentPanel.ApplyChanges();
				Destroy(_currentPanel.gameObject);
			}
			GameObject panel = Instantiate(panels[_currentPanelIndex].gameObject) as GameObject;
			if (panel)
			{
				_currentPanel = panel.GetComponent<DebugPanel>();
			}
			else
			{
				_currentPanel = null;
				Debug.LogError("Error instantiating the panel game object");
			}
		}
	}
	
	public override void Exit()
	{
		base.Exit();
	}
     
	// Events

	public void OnButtonPressedDelegate(FPLUIButton sender)
	{
		if (sender == nextButton)
		{
			_currentPanelIndex++;
			InstatiateCurrentPanel();
		}
		else if (sender == prevButton)
		{
			_currentPanelIndex--;
			InstatiateCurrentPanel();
		}
		else if (sender == backButton)
		{
			_currentPanel.ApplyChanges();
			Destroy(_currentPanel.gameObject);
            if (MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
            {
                _menuController.Goto(MenuManager.Screens.BOOST_SELECT);
            }
            else
            {
                _menuController.Goto(MenuManager.Screens.MAIN_MENU);
            }
		}
		else if (sender == resetButton)
		{
			// Defaults are set on the array entries the instances are spawned from, not on the
			// live copy.
			foreach(DebugPanel panel in panels)
			{
				panel.SetDefaultValues();
			}
			Destroy(_currentPanel.gameObject);
		    if (MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
		    {
		    	_menuController.Goto(MenuManager.Screens.BOOST_SELECT);
		    }
		    else
		    {
		        _menuController.Goto(MenuManager.Screens.MAIN_MENU);
            }
		}
	}
	
	/// <summary>
	/// Destroys the live panel without applying its changes.
	/// </summary>
	public void OnManualExit()
	{
		Destroy(_currentPanel.gameObject);
	}

}
