using UnityEngine;

public delegate void SubmenuButtonEnabledDelegate( LoadoutSubmenuButton submenuButton );

/// <summary>
/// Radio button wrapper that recolours its label and lock icon on toggle and tells listeners only
/// when it becomes selected.
/// </summary>
public class LoadoutSubmenuButton : MonoBehaviour
{
	public UIRadioBtn button;
	public UIButton lockImage;
	public SpriteText text;
	public string buttonValue;
	public Color trueColor;
	public Color falseColor;
	
	public bool autoStateChange = true;
	public bool locked;
	
	// keep track of values that are set before start is called.
	// setting the value before start crashes the game
	protected bool started;
	protected bool initialValueSet;
	protected bool initialValue;
	
	public event SubmenuButtonEnabledDelegate enabledDelegate;
		
	private void Start()
	{
		// The handler is registered before the queued value is applied, so a value set before
		// Start still fires the colour update and the enabled delegate.
		button.AddValueChangedDelegate( new EZValueChangedDelegate( ValueChangedHandler ) );
		started = true;
		
		if( initialValueSet ) {
			button.Value = initialValue;
		}
	}
	
	public void Disable()
	{
		if( started ) {
			button.Value = false;
		}
		else {
			// Before Start the value is queued and applied once Start runs; only the last Enable
			// or Disable call survives.
			initialValueSet = true;
			initialValue = false;
		}
	}
	
	public void Enable()
	{
		if( started ) {
			button.Value = true;
		}
		else {
			initialValueSet = true;
			initialValue = true;
		}
	}
	
	public void SetLocked( bool isLocked )
	{
		locked = isLocked;
		
		// if unlocking, turn off the lock image
		if( !locked ) {
			// A fully transparent colour hides the lock icon without deactivating its object.
			lockImage.SetColor( new Color( 0f, 0f, 0f, 0f ) );
		}
		// if locking, show the image
		else {
			// if its enabled, set it the color for enabled
			if( button.Value ) {
				lockImage.SetColor( trueColor );
			} 
			// if not, set it to the color for not enabled
			else {
				lockImage.SetColor( falseColor );
			}
		}
	}
		
	// set all values on the button at once
	public void SetButtonValues( string displayName, string btnValue, bool isLocked )
	{
		// Unlike SetLocked, a locked icon always takes the unselected colour here, even if the
		// button is currently on.
		text.Text = displayName;
		buttonValue = btnValue;
		locked = isLocked;
		
		// if locked, show the lock icon
		if( !locked ) {
			lockImage.SetColor( new Color( 0f, 0f, 0f, 0f ) );
		}
		else {
			lockImage.SetColor( falseColor );
		}
	}
	
	public void ValueChangedHandler( IUIObject obj )
	{
		// Turning off never calls the enabled delegate, so listeners only hear about selections.
		if( button.Value ) {
			
			// make the text color for true
			text.SetColor( trueColor );
			
			// make the lock image the color for true
			if( locked ) {
				lockImage.SetColor( trueColor );
			}
						
			// if a delegate exists, call it
			if( enabledDelegate != null ) {
				enabledDelegate( this );
			}
		}
		else {
			
			// make the text color for false
			text.SetColor( falseColor );
			
			// make the lock image the color for false
			if( locked ) {
				lockImage.SetColor( falseColor );
			}
		}
	}
	
	public void AddEnabledDelegate( SubmenuButtonEnabledDelegate del )
	{
		enabledDelegate += del;
	}
}
