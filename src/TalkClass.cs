namespace Solleren
{
	/// <summary>
	/// One line of a talk. Name "player" is the player's own bubble.
	/// </summary>
	public class TalkClass
	{
		public string Name { get; private set; }
		public bool IsShowImage { get; private set; }
		public string Message { get; private set; }

		public TalkClass(string name, bool isShowImage, string message)
		{
			Name = name;
			IsShowImage = isShowImage;
			Message = message;
		}
	}
}
