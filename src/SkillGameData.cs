/// <summary>
/// Per-skill runtime state; the constructor starts CDTimeCount at the skill's configured CDSecond.
/// </summary>
public class SkillGameData
{
    public int ID;
    public float CDTimeCount;

    public SkillGameData(int id)
    {
        ID = id;
        var data = DataManager.GetSkillDataById(id);
        CDTimeCount = data.CDSecond;
    }
}
