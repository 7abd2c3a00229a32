using UnityEngine;
using UnityEngine.UI;

// Simple script for updating a UI Text
// to display player distance
public class DistanceUI : MonoBehaviour
{
    private Text numberMesh;
    private PlayerStat distanceStat;

    void Start()
    {
        GameStateBroadcaster.gameStarted += handleGameStarted;
        GameStateBroadcaster.gameRestarted += handleGameStarted;

        PlayerStat.onStatChanged += handleDistanceChanged;

        GameObject textObject = Helpers.getChildGameObjectsWithTag(this.gameObject, Constants.activeTag, false)[0];
        numberMesh = textObject.GetComponent(typeof(Text)) as Text;

        // Store the PlayerStat, we'll need this later
        distanceStat = PlayerStat.getPlayerStat(PlayerStatKey.PLAYER_DISTANCE);
    }

    // Method called when distance changes
    // Cast to int so it truncates the float value into a number
    private void handleDistanceChanged(PlayerStat stat, PlayerStat.PlayerStatState? statState)
    {
        if (stat.getKey().Equals(PlayerStatKey.PLAYER_DISTANCE))
        {
            this.numberMesh.text = ((int)stat.getValue()).ToString();
        }
    }

    // Method called when game starts
    private void handleGameStarted()
    {
        distanceStat.setValue(distanceStat.getMinimumLimit(), true);
    }


}
