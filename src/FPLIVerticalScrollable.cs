/// <summary>
/// Reports whether vertical scrolling is enabled and exposes a readable, settable vertical scroll
/// percentage.
/// </summary>
public interface FPLIVerticalScrollable
{
	bool IsVerticalScrollEnabled { get; }
	float VerticalScrollPercentage { get; set; }
}
