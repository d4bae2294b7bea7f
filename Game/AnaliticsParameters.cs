/// <summary>
/// Parameters GameAnaliticsParametrProcessor resolves; CustomTitle returns its static serverKeys
/// string.
/// </summary>
public enum AnaliticsParameters
{
	CustomTitle,
}
