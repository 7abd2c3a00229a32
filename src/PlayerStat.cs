using System.Collections.Generic;
using UnityEngine;

public class PlayerStat {

    private readonly float? terminalValue;  //if this value is reached, PlayerStatTerminal status is reported in callback
    private readonly float incrementValue;
    private float maximumLimit;      //User can change maximum limit but not the minimum limit
    private readonly float minimumLimit;

    private readonly bool invertedLimits;      //If minimum value is greater then the maximum value

    private readonly PlayerStatKey playerStatKey;
    private float value;
    private static Dictionary<int, PlayerStat> playerStatMap = new Dictionary<int, PlayerStat>();
    public delegate void StatChanged (PlayerStat stat, PlayerStatState? statState);
    public static event StatChanged onStatChanged;

    /// <summary>
    /// To restrict the value of the stat between the limits. Always keep increment value positive and use next and prev methods for setting the value. Changes caused to this will also affect value held in DataStore.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="incrementValue"></param>
    /// <param name="value">Value.</param>
    /// <param name="terminalValue">Must not be outside limits</param>
    /// <param name="minimumLimit"></param>
    /// <param name="maximumLimit"></param>
    /// <param name="invertedLimits">Set to true if minimum limit is greater than the maximum one</param>
    public PlayerStat (PlayerStatKey key, float incrementValue, float? value = null, float? terminalValue = null, float minimumLimit = 0, float maximumLimit = float.PositiveInfinity, bool invertedLimits = false) {
        playerStatKey = key;
        if(incrementValue < 0) {
            Debug.LogWarning("Increment Value is negative");
        }
        this.incrementValue = incrementValue;
        if(terminalValue != null && (terminalValue.Value < minimumLimit || terminalValue.Value > maximumLimit)) {
            Debug.LogWarning("Terminal Value out of bounds");
        }
        this.terminalValue = terminalValue;
        this.maximumLimit = invertedLimits ? minimumLimit : maximumLimit;
        this.minimumLimit = invertedLimits ? maximumLimit : minimumLimit;
        this.invertedLimits = invertedLimits;
        if (value == null) {
            this.value = this.minimumLimit;
        }
        else {
            this.value = value.Value;
        }
        playerStatMap[(int)key] = this;
    }
    /// <summary>
    /// Increments the stat value
    /// </summary>
    /// <returns>returns if the stats values has changed</returns>
    public PlayerStatState? incrementValueSteps (int numberOfSteps, bool invokeListener = true) {
        if (numberOfSteps == 0)
            return PlayerStatState.SameValue;
        float newValue = value + (invertedLimits ? -incrementValue * numberOfSteps : incrementValue * numberOfSteps);
        return setValue(newValue, invokeListener);
    }

    public PlayerStatState? incrementValueStep (bool invokeListener = true) {
        float newValue = value + (invertedLimits ? -incrementValue : incrementValue);
        return setValue(newValue,invokeListener);
    }

    public PlayerStatState? decrementValueSteps (int numberOfSteps, bool invokeListener = true) {
        if(numberOfSteps == 0)
            return PlayerStatState.SameValue;
        float newValue = value + (invertedLimits ? incrementValue * numberOfSteps : -incrementValue * numberOfSteps);
        return setValue(newValue, invokeListener);
    }

    public PlayerStatState? decrementValueStep (bool invokeListener = true) {
        float newValue = value + (invertedLimits ? incrementValue : -incrementValue);
        return setValue(newValue, invokeListener);
    }

    public PlayerStatState? setValueToMax (bool invokeListener = true) {
        return setValue(getMaximumLimit(), invokeListener);
    }

    public PlayerStatState? setValueToMin (bool invokeListener = true) {
        return setValue(getMinimumLimit(), invokeListener);
    }

    public PlayerStatState? setValue (float value, bool invokeListener = true) {
        PlayerStatState? playerStatState = null;

        if(!invertedLimits) {
            if (value < minimumLimit) {
                this.value = minimumLimit;
                playerStatState = PlayerStatState.ValueOutofBounds;
            }
            else if (value > maximumLimit) {
                this.value = maximumLimit;
                playerStatState = PlayerStatState.ValueOutofBounds;
            }
        }
        else {
            if (value < maximumLimit) {
                this.value = maximumLimit;
                playerStatState = PlayerStatState.ValueOutofBounds;
            }
            else if (value > minimumLimit) {
                this.value = minimumLimit;
                playerStatState = PlayerStatState.ValueOutofBounds;
            }
        }

        //To ensure the terminalvalue is not disturbed
        if (terminalValue != null) {
            if (value == terminalValue.Value || (playerStatState != null && this.value == terminalValue.Value)) {
                this.value = terminalValue.Value;
                playerStatState = PlayerStatState.TerminalValue;
            }
        }
        if (playerStatState == null) {
            if (value < this.value) {
                playerStatState = PlayerStatState.ValueDecreased;
            }
            else if (value > this.value) {
                playerStatState = PlayerStatState.ValueIncreased;
            }
            else {
                playerStatState = PlayerStatState.SameValue;
            }
            this.value = value;
        }
        if(invokeListener) {
            invokeStatChanged(playerStatState);
        }
        return playerStatState;
    }

    /// <summary>
    /// Determines whether the specified stat is at minimum.
    /// </summary>
    /// <returns><c>true</c> if this instance is minimum the specified stat; otherwise, <c>false</c>.</returns>
    public bool isMinimum () {
        return value == (invertedLimits ? maximumLimit : minimumLimit);
    }

    /// <summary>
    /// Determines whether the specified stat is at maximum.
    /// </summary>
    /// <returns><c>true</c> if this instance is maximum the specified stat; otherwise, <c>false</c>.</returns>
    public bool isMaximum () {
        return value == (invertedLimits ? minimumLimit : maximumLimit);
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value.</returns>
    public float getValue() {
        return value;
    }

    public float? getTerminalValue() {
        return this.terminalValue;
    }

    /// <summary>
    /// Sets the maximum limit.
    /// </summary>
    /// <param name="maximumLimit">Maximum limit.</param>
    public void setMaximumLimit (float maximumLimit) {
        this.maximumLimit = maximumLimit;
    }

    /// <summary>
    /// Gets the maximum limit.
    /// </summary>
    /// <returns>The maximum limit.</returns>
    public float getMaximumLimit () {
        return this.maximumLimit;
    }

    /// <summary>
    /// Gets the minimum limit.
    /// </summary>
    /// <returns>The minimum limit.</returns>
    public float getMinimumLimit () {
        return this.minimumLimit;
    }

    public enum PlayerStatState {
        ValueOutofBounds,       //value outside minimum and maximum limit
        TerminalValue,          //value equal to terminal value
        SameValue,              //stat value unchanged
        ValueDecreased,         //value decremented
        ValueIncreased,       //value incremented
    }

    public PlayerStatKey getKey () {
        return playerStatKey;
    }

    public bool hasInvertedLimits() {
        return invertedLimits;
    }

    public void resetStat(bool invokeListener = true) {
        setValue(minimumLimit,invokeListener);
    }

    private void invokeStatChanged (PlayerStatState? statState) {
        if(onStatChanged != null) {
            onStatChanged(this, statState);
        }
    }

    public static PlayerStat getPlayerStat (PlayerStatKey key) {
        return playerStatMap[(int)key];
    }

    public static PlayerStat getPlayerStat (int key) {
        return playerStatMap[key];
    }

    public static void resetStats (bool invokeListener = true) {
        foreach(int key in playerStatMap.Keys) {
            resetStat(key, invokeListener);
        }
    }

    public static void resetStat (int key, bool invokeListener = true) {
        PlayerStat playerStat = getPlayerStat(key);
        playerStat.resetStat(invokeListener);
    }

}
