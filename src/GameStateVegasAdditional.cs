// The betting modes' extra record, written by saveVegasState.
[System.Serializable]
public class GameStateVegasAdditional {
	public float currentMultiplier;
	public bool madeWager;
	public int wagerLevel;
}
