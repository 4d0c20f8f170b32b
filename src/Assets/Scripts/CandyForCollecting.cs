//One goal of a collect mission: collect number (of startNumber) gems of kind tip, of colour boja where the
//kind is a colour (CollectTypeEnum.Color).
public class CandyForCollecting
{
	//names the older collect code uses: an ordinary gem of a colour ("obican")
	public static class Type
	{
		public const CollectTypeEnum Obican = CollectTypeEnum.Color;
	}

	public CollectTypeEnum tip;
	public GemColorEnum boja;
	public int number;
	public int startNumber;
}
