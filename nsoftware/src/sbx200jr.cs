/*
 * A thread created suspended that, once resumed, calls d on its target and discards any exception.
 */
using SBThreading;
using System;

public class sbx200jr : TElThread
{
    protected sbx200ff FTarget;

    protected override void Execute()
    {
        try
        {
            FTarget.d();
        }
        catch(Exception)
        {
        }
    }

    public sbx200jr(sbx200ff target) : base(true)
    {
        FTarget = target;
    }
}
