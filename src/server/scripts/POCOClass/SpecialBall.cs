/// <summary>
/// Describes one pitch type by its BallEnum identity, display name, Category, power and rarity, all
/// set in the constructor and replaceable through properties. BallEnum values count up from zero in
/// declaration order except Strate, fixed at 99; Category values are numbered explicitly from 0 to
/// 5.
/// </summary>
public class SpecialBall{
	public enum BallEnum {
		CurveSmall, SplitSmall, 
		Slider, Split, Cutter, Fork, 
		TwoSeam, Curve, Changeup, KnuckleCurve, Circle, Screw, VSlider, CurveSlow, Sinker, 
		CurveSpecial, SliderSpecial, ForkSpecial, Knuckle, Shoot, ShootSpecial, 
		Strate = 99
	};

    public enum Category {
		Strate = 0, 
		Breaking = 1, Slider = 2, Inside = 3, Fall= 4, Miracle = 5
	};
		
	private int power;
	private int rarity;
	private Category category;
	private BallEnum specialBallEnum;
	private string name;

	public SpecialBall(BallEnum specialBallEnum, string name, Category category, int power, int rarity){
		this.specialBallEnum = specialBallEnum;
		this.name = name;
		this.category = category;
		this.power = power;
		this.rarity = rarity;
	}

	public int Power { get { return power; } set { power = value; } }

	public int Rarity { get { return rarity; } set { rarity = value; } }

	public Category CategoryEnum { get { return category; } set { category = value; } }

	public BallEnum SpecialBallEnum { get { return specialBallEnum; } set { specialBallEnum = value; } }

	public string Name { get { return name; } set { name = value; } }
}
