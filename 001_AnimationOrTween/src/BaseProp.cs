/*
 * Tracks how many times a game prop has been used, up to count (50 unless a subclass changes it).
 * UseProp accepts uses below that limit and calls RemoveProps on the last one. BreakProp exhausts
 * the prop at once.
 */
using UnityEngine;

public class BaseProp
{
    protected GameProps gameProps;

    public BaseProp(GameProps gameProps)
    {
        index = 0;
        count = 50;
        this.gameProps = gameProps;
    }

    public int index { get; set; }

    public int count { get; set; }

    public virtual bool UseProp()
    {
        if (index < count)
        {
            index++;

            if (index == count)
            {
                gameProps.RemoveProps(this);
            }

            return true;
        }
        return false;
    }

    public bool CheckUsed()
    {
        return index < count;
    }

    public void BreakProp()
    {
        index = count;
        gameProps.RemoveProps(this);
    }
}
