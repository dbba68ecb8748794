/// <summary>
/// Told the uid of the gear a NodeScroll cell was clicked for.
/// </summary>
public delegate void selectgears(ulong uid);
