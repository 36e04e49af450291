/// <summary>
/// Holds a hero reference, a stored exp value and three per-item use counters that Reset zeroes.
/// </summary>
public class HeroExpPostionUseData
{
	public HeroData mHeroData = null;

	public int miStoredExp = 0;
	public int[] maUseItemCount = new int[3];

	public void Reset()
	{
		for(int i=0; i<maUseItemCount.Length; i++)
		{
			maUseItemCount[i] = 0;
		}
	}
}
