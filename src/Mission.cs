/*
 * Holds one mission's type, scope, target, reward and progress, and turns them into the text shown
 * in mission panels. GetString picks a base sentence from the type and adds a scope suffix. Unless
 * hidden, it then appends a second line with the progress or Complete.
 */
using UnityEngine;

public class Mission
{
    public MissionType type;

    public int target;
    public Item reward;
    /// <summary>
    /// Starts at -1, below any target of 0 or more, so a new mission reads as incomplete until
    /// something assigns progress.
    /// </summary>
    public int progress = -1;

    public MissionScope scope;

    public Mission(MissionType type, MissionScope scope, int target, Item reward)
    {
        this.type = type;
        this.scope = scope;
        this.target = target;
        this.reward = reward;
    }

    public string GetString(bool hideProgress = false)
    {
        // Each type check is a separate if; since type holds one value, at most one matches, and a
        // type with no branch leaves the base text empty.
        string result = string.Empty;

        if (this.type == MissionType.kill)
        {
            result = "Kill " + this.target + " enemies";
        }

        if (this.type == MissionType.crit)
        {
            result = "Kill " + this.target + " enemies with criticals";
        }

        if (this.type == MissionType.fall)
        {
            result = "Be knocked over " + this.target + " times";
        }

        if (this.type == MissionType.killsWhilePartnerDead)
        {
            result = "Kill " + this.target + " enemies while ally is dead";
        }

        if (this.type == MissionType.noFallRound)
        {
            result = "Reach round " + this.target + " without falling";
        }

        if (this.type == MissionType.noMoreMissions)
        {
            result = "No more missions available";
        }

        if (this.type == MissionType.noThrowRound)
        {
            result = "Reach round " + this.target + " without throwing";
        }

        if (this.type == MissionType.oneTripNumber)
        {
            result = "Chain Trip " + this.target + " enemies at once";
        }

        if (this.type == MissionType.save)
        {
            result = "Rescue your ally " + this.target + " times";
        }

        if (this.type == MissionType.saveThrow)
        {
            result = "Rescue ally with throw " + this.target + " times";
        }

        if (this.type == MissionType.swordThrow)
        {
            result = "Kill " + this.target + " enemies with sword throws";
        }

        if (this.type == MissionType.throwGiant)
        {
            result = "Kill " + this.target + " giants with sword throws";
        }

        if (this.type == MissionType.throwKillNumber)
        {
            result = "Kill " + this.target + " enemies in a single throw";
        }

        if (this.type == MissionType.trip)
        {
            result = "Chain Trip " + this.target + " enemies";
        }

        if (this.type == MissionType.tripGiant)
        {
            result = "Chain Trip " + this.target + " giants";
        }

        if (this.type == MissionType.killFrenzyExhasted)
        {
            result = "Knock down " + this.target + " exhausted slashers";
        }

        if (this.type == MissionType.roundTwoMinutes)
        {
            result = "Reach round " + this.target + " in two minutes";
        }

        if (this.type == MissionType.roundOneMinute)
    {
        result = "Reach round " + this.target + " in one minute";
    }

        //catch hardmode and scopes
        if (this.scope == MissionScope.allTimeHard)
        {
            // allTimeHard always gets the hard-mode suffix, whatever the type.
            result += " in hard mode";
        }
        else if (this.scope == MissionScope.singleGame)
        {
            // The four round types (one minute, two minutes, no throw, no fall) get no single-game
            // suffix, and scopes not handled here, such as allTime, add nothing.
            if (this.type != MissionType.roundOneMinute && this.type != MissionType.roundTwoMinutes
                && this.type != MissionType.noThrowRound && this.type != MissionType.noFallRound)
            {
                result += " in a single game";
            }
        }
        else if (this.scope == MissionScope.singleGameHard)
        {
            // Under singleGameHard, the round types get only the plain hard-mode suffix.
            if (this.type != MissionType.roundOneMinute && this.type != MissionType.roundTwoMinutes
                && this.type != MissionType.noThrowRound && this.type != MissionType.noFallRound)
            {
                result += " in a single hard mode game";
            }
            else
            {
                result += " in hard mode";
            }
        }

        //progress
        if (!hideProgress)
        {
            // noMoreMissions never shows a progress line.
            if (this.type != MissionType.noMoreMissions)
            {
                // E.g. a kill mission with target 50, scope singleGame and progress 12 reads "Kill
                // 50 enemies in a single game" then "(12 / 50)"; at 50 or more the second line
                // reads Complete.
                if (this.progress < this.target)
                {
                    result += "\n(" + this.progress + " / " + this.target + ")";
                }
                else
                {
                    result += "\nComplete";
                }
            }
        }
        return result;
    }        
}
