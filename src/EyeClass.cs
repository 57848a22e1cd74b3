namespace Solleren
{
	/// <summary>
	/// 侍モードの目の位置
	/// </summary>
	public class EyeClass
	{
		public EyeClass(double x, double y)
		{
		}
	}
}
