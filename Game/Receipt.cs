/// <summary>
/// Holds a purchase receipt string and its signature as public fields.
/// </summary>
public class Receipt
{
	public string receipt;
	public string signature;

	public Receipt(string receipt, string signature)
	{
		this.receipt = receipt;
		this.signature = signature;
	}
}
