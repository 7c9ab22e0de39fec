/// <summary>
/// Side arm loadout list: the primary menu over Globals.SIDE_ARMS.
/// </summary>
public class LoadoutSecondaryMenu : LoadoutPrimaryMenu
{
	protected override string[] GunNames ()
	{
		return Globals.SIDE_ARMS;
	}
}
