/// <summary>
/// Declares an internal class that has no fields, properties or methods.
/// </summary>
internal class SdkPlaceholder
{
}
