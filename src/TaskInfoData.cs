/*
 * Describes one task's goal item, amount and reward. TaskTypeE casts TaskType to TASK_TYPE without
 * a range check.
 */
using UnityEngine;
using System;
public class TaskInfoData
{
    public int ID = -1;
    public string TaskInfo = String.Empty;
    public int TaskType;
    public int TaskItem;
    public int TaskValue;
    public int RewardItem;
    public int RewardValue;

    public TASK_TYPE TaskTypeE
    {
        get { return (TASK_TYPE)TaskType; }
    }
}
