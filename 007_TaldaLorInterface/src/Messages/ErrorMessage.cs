namespace TaldaLor.Interface.Messages
{
	/// <summary>
	/// Reports an error of the driver as text.
	/// </summary>
	public class ErrorMessage : BaseMessage
	{
		public string Message { get; private set; }

		public ErrorMessage(string message)
		{
			Message = message;
		}

		public override string ToString()
		{
			return string.Format("Error: {0}", this.Message);
		}
	}
}
