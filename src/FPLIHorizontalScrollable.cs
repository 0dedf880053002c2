/// <summary>
/// Reports whether horizontal scrolling is enabled and exposes a readable, settable horizontal
/// scroll percentage.
/// </summary>
public interface FPLIHorizontalScrollable
{
	bool IsHorizontalScrollEnabled { get; }
	float HorizontalScrollPercentage { get; set; }
}
