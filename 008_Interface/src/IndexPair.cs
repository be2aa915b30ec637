/// <summary>
/// Mutable value type holding two public integers, copied whole on assignment.
/// </summary>
internal struct IndexPair
{
  public int First;
  public int Second;
}
