/*
 * Holds a mount's level, score multiplier and skill flags, filled from a data model by
 * SetAttributes. The model's five type and value skill pairs are copied into a 5×2 table, the
 * flags are reset, and DetermineSkillSetting applies each pair in turn. The getters then expose
 * the results to callers.
 */
using UnityEngine;

public class MountAttributes : MonoBehaviour
{

    private int mountLevel;
    private float scoreMultiplier;

    bool canTripleJump { get; set; }
    bool canBounceOnEnemies { get; set; }
    bool canSlowLevel { get; set; }
    float slowTimePercentValue { get; set; }
    float invincibleExtentionAttribute { get; set; }
    float magnetExtensionAttribute { get; set; }
    float coinMultiplierExtensionAttribute { get; set; }
    float goldMultiplierAttribute { get; set; }
    float tornadoExtensionAttribute { get; set; }

    
    MountSkillType currentSkill;
    /// <summary>
    /// Row i holds skill i+1, with the type code in column 0 and its value in column 1.
    /// </summary>
    int[,] skillTypeAndValues = new int [5, 2];

    public enum MountSkillType
    {
        None = 0,
        MountSkillTripleJump = 1,
        MountSkillSpikeWalk = 2,
        MountSkillSlowLevel = 3,
        MountSkillSlowTime = 4,
        Max = 10,
    }

    // Set all attributes on the mount based on the given data model. 
    public void SetAttributes(MountDataModel dataModel)
    {
        mountLevel = dataModel.level;
        scoreMultiplier = dataModel.scoreMultiplier;

        skillTypeAndValues[0, 0] = dataModel.skill1Type;
        skillTypeAndValues[0, 1] = dataModel.skill1Value;
        skillTypeAndValues[1, 0] = dataModel.skill2Type;
        skillTypeAndValues[1, 1] = dataModel.skill2Value;
        skillTypeAndValues[2, 0] = dataModel.skill3Type;
        skillTypeAndValues[2, 1] = dataModel.skill3Value;
        skillTypeAndValues[3, 0] = dataModel.skill4Type;
        skillTypeAndValues[3, 1] = dataModel.skill4Value;
        skillTypeAndValues[4, 0] = dataModel.skill5Type;
        skillTypeAndValues[4, 1] = dataModel.skill5Value;

        // Flags and the slow-time value are cleared first, so a skill from an earlier call does not
        // stay on after re-calling with other data.
        canTripleJump = false;
        canBounceOnEnemies = false;
        canSlowLevel = false;
        slowTimePercentValue = 0f;
        // Rows are applied in order, so if two rows both set slow time the later value wins;
        // within one call the flags can only turn on.
        for(int i = 0; i < skillTypeAndValues.GetLength(0); i++)
		{
			// The int is cast straight to the enum, and codes with no matching case, such as 5,
			// change nothing.
			currentSkill = (MountSkillType) skillTypeAndValues[i,0];

			DetermineSkillSetting(currentSkill, skillTypeAndValues[i,1]);

		}
    }

    void DetermineSkillSetting(MountSkillType mountSkill, int skillValue)
    {
        switch (mountSkill)
        {
            case MountSkillType.None:
                break;
            case MountSkillType.MountSkillTripleJump:
                canTripleJump = true;
                break;
            case MountSkillType.MountSkillSpikeWalk:
                canBounceOnEnemies = true;
                break;
            case MountSkillType.MountSkillSlowLevel:
                canSlowLevel = true;
                break;
            case MountSkillType.MountSkillSlowTime:
                // Stored as a float copy of the integer value, so 25 becomes 25f.
                slowTimePercentValue = skillValue;
                break;
            case MountSkillType.Max:
                break;

        }

    }

    #region Skill Getters

    public bool GetAttributeTripleJump()
    {
        return canTripleJump;
    }

    public bool GetAttributeBounceOnEnemies()
    {
        return canBounceOnEnemies;
    }

    public bool GetAttributeSlowLevel()
    {
        return canSlowLevel;
    }

    public float GetAttributeSlowTime()
    {
        return slowTimePercentValue;
    }

    public float GetGoldMultiplier()
    {
        // Returns the score multiplier taken from the data model.
        return scoreMultiplier;
    }

    #endregion
}
