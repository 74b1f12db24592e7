/// <summary>
/// Pairs a place id and name with its placement cost.
/// </summary>
public class Place
{
	public string Name { get; set; }
	public int Id { get; set; }
	public int Cost { get; set; }//設置場所コスト
	public Place(int id, string name, int cost)
	{
		Id = id;
		Name = name;
		Cost = cost;
	}
}
