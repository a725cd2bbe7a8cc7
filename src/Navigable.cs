/*
 * Holds the names of up to four neighbouring GUI controls and moves keyboard focus to the one in
 * the requested direction; a direction left null does nothing. For GUI.FocusControl to find them,
 * the names must match those set with GUI.SetNextControlName.
 */
using UnityEngine;

public class Navigable
{
    private readonly string up;
    private readonly string right;
    private readonly string down;
    private readonly string left;

    /// <summary>
    /// The parameters go up, down, left, right, which is not the order of the fields, so named
    /// arguments keep them apart.
    /// </summary>
    public Navigable(string up = null, string down = null, string left = null, string right = null)
    {
        this.up = up;
        this.right = right;
        this.down = down;
        this.left = left;
    }

    public void Up()
    {
        if (up != null)
        {
            FocusControl(up);
        }
    }

    public void Right()
    {
        if (right != null)
        {
            FocusControl(right);
        }
    }

    public void Down()
    {
        if (down != null)
        {
            FocusControl(down);
        }
    }

    public void Left()
    {
        if (left != null)
        {
            FocusControl(left);
        }
    }

    private void FocusControl(string controlName)
    {
        Log.Debug("Focusing on control: " + controlName);
        GUI.FocusControl(controlName);
    }
}
