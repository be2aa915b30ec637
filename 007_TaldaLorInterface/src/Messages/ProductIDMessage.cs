/*
 * Message carrying an integer product ID, set once through the constructor and printed by
 * ToString.
 */
namespace TaldaLor.Interface.Messages
{
	public class ProductIDMessage : BaseMessage
	{
		public int ProductID { get; private set; }

		public ProductIDMessage(int productId)
		{
			ProductID = productId;
		}

		public override string ToString()
		{
			return string.Format("ProductID = {0}", this.ProductID);
		}
	}
}
