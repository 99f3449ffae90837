/*
 * Holds one event row with two "yes" outcomes and two "no" outcomes, each stored as numbered flat
 * fields, and regroups them on demand into parallel lists. Every list property and both chance
 * sums call Init, which builds all ten lists and both sums at once the first time any of them is
 * read. Index 0 of each list holds the slot-1 field and index 1 the slot-2 field. So Yes_Eff[i],
 * Yes_Item[i], Yes_Value[i], Yes_Chance[i] and Yes_Info[i] all describe the same outcome, and the
 * No_ lists line up the same way.
 */
using UnityEngine;

using System.Collections.Generic;

public class EventData
{
    public int ID;
    public int EventClass = -1;
    public string EventName = string.Empty;
    public string EventInfo =string.Empty;

    public int Yes_Eff1;
    public int Yes_Item1;
    public int Yes_Value1;
    public int Yes_Chance1;
    public string Yes_Info1 = string.Empty;

    public int Yes_Eff2;
    public int Yes_Item2;
    public int Yes_Value2;
    public int Yes_Chance2;
    public string Yes_Info2 = string.Empty;

    /// <summary>
    /// Parallel lists built by Init; they stay null until the first read of any Yes_ or No_ list or
    /// sum property.
    /// </summary>
    private List<string> mYes_Info = null;
    private List<int> mYes_Eff = null;
    private List<int> mYes_Item = null;
    private List<int> mYes_Value = null;
    private List<int> mYes_Chance = null;
    /// <summary>
    /// Stays -1 until Init runs, so read it only through Yes_Sum_Chance; mNo_Sum_Chance works the
    /// same way.
    /// </summary>
    private int mYes_Sum_Chance = -1;

    public int No_Eff1;
    public int No_Item1;
    public int No_Value1;
    public int No_Chance1;
    public string No_Info1 = string.Empty;

    public int No_Eff2;
    public int No_Item2;
    public int No_Value2;
    public int No_Chance2;
    public string No_Info2 = string.Empty;

    private List<string> mNo_Info = null;
    private List<int> mNo_Eff = null;
    private List<int> mNo_Item = null;
    private List<int> mNo_Value = null;
    private List<int> mNo_Chance = null;
    private int mNo_Sum_Chance = -1;

    public int Trig_Type;
    public int Trig_Value;
	public int Chance;

    public List<string> Yes_Info
    {
        get
        {
            Init();
            return mYes_Info;
        }
    }
    public List<int> Yes_Eff
    {
        get
        {
            Init();
            return mYes_Eff;
        }
    }
    public List<int> Yes_Item
    {
        get
        {
            Init();
            return mYes_Item;
        }
    }
    public List<int> Yes_Value
    {
        get
        {
            Init();
            return mYes_Value;
        }
    }
    public List<int> Yes_Chance
    {
        get
        {
            Init();
            return mYes_Chance;
        }
    }
    /// <summary>
    /// Total weight of the two yes outcomes: Yes_Chance1 = 30 and Yes_Chance2 = 20 give 50. A zero
    /// chance still keeps its slot in every list.
    /// </summary>
    public int Yes_Sum_Chance
    {
        get
        {
            Init();
            return mYes_Sum_Chance;
        }
    }

    public List<string> No_Info
    {
        get
        {
            Init();
            return mNo_Info;
        }
    }
    public List<int> No_Eff
    {
        get
        {
            Init();
            return mNo_Eff;
        }
    }
    public List<int> No_Item
    {
        get
        {
            Init();
            return mNo_Item;
        }
    }
    public List<int> No_Value
    {
        get
        {
            Init();
            return mNo_Value;
        }
    }
    public List<int> No_Chance
    {
        get
        {
            Init();
            return mNo_Chance;
        }
    }
    public int No_Sum_Chance
    {
        get
        {
            Init();
            return mNo_Sum_Chance;
        }
    }

    /// <summary>
    /// Uses mYes_Eff as the one built flag for all ten lists, so the lists are snapshots. Changing
    /// Yes_Eff1 or any other numbered field after the first read is not reflected.
    /// </summary>
    private void Init()
    {
        if (null == mYes_Eff)
        {
            mYes_Info = new List<string>();
            mYes_Eff = new List<int>();
            mYes_Item = new List<int>();
            mYes_Value = new List<int>();
            mYes_Chance = new List<int>();

            mNo_Info = new List<string>();
            mNo_Eff = new List<int>();
            mNo_Item = new List<int>();
            mNo_Value = new List<int>();
            mNo_Chance = new List<int>();

            mYes_Info.Add(Yes_Info1);
            mYes_Info.Add(Yes_Info2);

            mYes_Eff.Add(Yes_Eff1);
            mYes_Eff.Add(Yes_Eff2);

            mYes_Item.Add(Yes_Item1);
            mYes_Item.Add(Yes_Item2);

            mYes_Value.Add(Yes_Value1);
            mYes_Value.Add(Yes_Value2);

            mYes_Chance.Add(Yes_Chance1);
            mYes_Chance.Add(Yes_Chance2);

            mYes_Sum_Chance = Yes_Chance1 + Yes_Chance2;

            mNo_Info.Add(No_Info1);
            mNo_Info.Add(No_Info2);

            mNo_Eff.Add(No_Eff1);
            mNo_Eff.Add(No_Eff2);

            mNo_Item.Add(No_Item1);
            mNo_Item.Add(No_Item2);

            mNo_Value.Add(No_Value1);
            mNo_Value.Add(No_Value2);

            mNo_Chance.Add(No_Chance1);
            mNo_Chance.Add(No_Chance2);

            mNo_Sum_Chance = No_Chance1 + No_Chance2;
        }
    }

    /// <summary>
    /// Casts Trig_Type without a range check, so a number missing from EVENT_TRIG_TYPE comes back
    /// as an unnamed enum value.
    /// </summary>
    public EVENT_TRIG_TYPE Trig_TypeE
    {
        get { return (EVENT_TRIG_TYPE)Trig_Type; }
    }
}
