public enum AnaliticsParameters
{
	CustomTitle,
}
