/// <summary>
/// One bracket match: entrants TeamTop and TeamBottom with their scores, a ParentGame link, and
/// further team slots TeamUpper and TeamLower. Winner and Loser are recomputed from the scores on
/// every read, the higher score winning: PointTop 5 against PointBottom 3 makes TeamTop the Winner
/// and TeamBottom the Loser. Equal scores, including an unplayed 0 to 0, give null for both.
/// </summary>
public class TournamentGame
{
    private int id;
    private School teamTop;
    private School teamBottom;
    private School teamUpper;
    private School teamLower;
    private int pointTop;
    private int pointBottom;
    private TournamentGame parentGame;
    private int stateId;
    private bool isSheed;

    public School TeamTop { get { return teamTop; } set { teamTop = value; } }

    public School TeamBottom { get { return teamBottom; } set { teamBottom = value; } }

    public int PointTop { get { return pointTop; } set { pointTop = value; } }

    public int PointBottom { get { return pointBottom; } set { pointBottom = value; } }

    public School Winner { get {return GetWinner();} }

    public School Loser { get { return GetLoser(); } }

    public TournamentGame ParentGame { get { return parentGame; } set { this.parentGame = value; } }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public int StateId { get { return stateId; } set { stateId = value; } }

    public School TeamUpper { get { return teamUpper; } set { teamUpper = value; } }

    public School TeamLower { get { return teamLower; } set { teamLower = value; } }

    public bool IsSheed { get { return isSheed; } set { isSheed = value; } }


    private School GetWinner()
    {
        if (this.PointTop > this.PointBottom)
            return this.TeamTop;
        else if (this.PointTop < this.PointBottom)
            return this.TeamBottom;
        else
            return null;
    }

    private School GetLoser()
    {
        if (this.PointTop < this.PointBottom)
            return this.TeamTop;
        else if (this.PointTop > this.PointBottom)
            return this.TeamBottom;
        else
            return null;
    }
}
