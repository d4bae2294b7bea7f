public class GameAnaliticsParametrProcessor
{
	// The phrase key the lose view showed last.
	public static string serverKeys;

	public string GetParameterValue(AnaliticsParameters parameter)
	{
		switch (parameter)
		{
			case AnaliticsParameters.CustomTitle:
				return serverKeys;
			default:
				return string.Empty;
		}
	}
}
