/*
 * Makes a list of check boxes act as radio buttons: the selected box is checked and the others
 * unchecked. Start selects the first box and routes every box's state change to
 * OnCheckBoxStateChanged. That handler selects a box that became checked and checks the selected
 * box again if it was unchecked. Selecting a box outside the list only logs a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class FPLUICheckBoxGroup : MonoBehaviour
{
	public delegate void OnSelectedCheckBoxChangedDelegate( FPLUICheckBoxGroup sender );
	
	
	public List<FPLUICheckBox> _checkBoxes = new List<FPLUICheckBox>();
		
	
	private FPLUICheckBox _selectedCheckBox;
	public FPLUICheckBox SelectedCheckBox
	{
		get { return _selectedCheckBox; }
		set { SetSelectedCheckBox( value ); }
	}
	
	private OnSelectedCheckBoxChangedDelegate _onSelectedCheckBoxChanged;
	public OnSelectedCheckBoxChangedDelegate OnSelectedCheckBoxChanged
	{
		get { return _onSelectedCheckBoxChanged; } set { _onSelectedCheckBoxChanged = value; }
	}
	
	
	
	public void AssignCheckBoxesDelegates()
	{
		if( _checkBoxes.Count > 0 )
		{
			SelectedCheckBox = _checkBoxes[0];
			
			foreach( FPLUICheckBox checkBox in _checkBoxes )
			{
				// The delegate is assigned rather than added, so it replaces any handler set on a
				// box earlier. Because the first box is selected before this, the state changes
				// from that first selection call no handler.
				checkBox.OnCheckBoxStateChanged = new FPLUICheckBox.OnCheckBoxStateChangedDelegate( OnCheckBoxStateChanged );
			}
		}
	}
	
	
	protected virtual void Start()
	{
		AssignCheckBoxesDelegates();
	}
	
	
	protected virtual void OnCheckBoxStateChanged( FPLUICheckBox sender )
	{
		if( sender.IsChecked )
		{
			SelectedCheckBox = sender;
		}
		else if( sender == _selectedCheckBox )
		{
			// This undoes an uncheck of the selected box, so the selection can't be cleared. The
			// re-check raises the callback again and reaches SetSelectedCheckBox with the same
			// box.
			sender.IsChecked = true;
		}
	}
	
	
	protected virtual void SetSelectedCheckBox( FPLUICheckBox checkBox )
	{
		if( _checkBoxes.Contains( checkBox ) )
		{
			// The new box is stored before the others are unchecked, so the callbacks those
			// unchecks raise find a different selected box and do nothing.
			_selectedCheckBox = checkBox;
			_selectedCheckBox.IsChecked = true;
			
			foreach( FPLUICheckBox cb in _checkBoxes )
			{
				if( cb != _selectedCheckBox )
				{
					cb.IsChecked = false;
				}
			}
			
			if( _onSelectedCheckBoxChanged != null )
			{
				_onSelectedCheckBoxChanged( this );
			}
		}
		else
		{
			Debug.LogWarning( "Selecting a check box that doesn't belong to this group: " + gameObject.name );
		}
	}
}
