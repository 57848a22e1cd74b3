/*
 * Declares a display-settings type whose constructor keeps no state.
 */
namespace Solleren
{
	/// <summary>
	/// 侍モードの表示設定
	/// </summary>
	public class RoninUIClass
	{
		public RoninUIClass(double scale, double topMargin, double rightMargin, EyeClass eye, bool isAnger)
		{
		}
	}
}
