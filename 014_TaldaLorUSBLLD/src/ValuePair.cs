/// <summary>
/// Plain pair of two integer fields, First and Second, with no behavior.
/// </summary>
internal struct ValuePair
{
  public int First;
  public int Second;
}
