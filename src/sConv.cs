/// <summary>
/// Stores a number and returns the result of EditText.Text for it on each GetText call.
/// </summary>
public class sConv
{
	public int number;
	public sConv(int _num)
	{
		number = _num;
	}
	public string GetText()
	{
		return EditText.Text(number);
	}
}
