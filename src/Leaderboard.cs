/*
 * Draws up to maxLines leaderboard rows inside a vertical GUILayout group, so it must be called
 * from an OnGUI pass. It reads the entries from the PlayerData singleton on every call. Each row
 * shows rank, name and right-aligned score. Rows alternate between two styles from the skin passed
 * to the constructor. A null or empty list shows one "No entries" label instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class Leaderboard
{
    private GUISkin statsSkin;

    public Leaderboard(GUISkin statsSkin)
    {
        this.statsSkin = statsSkin;
    }

    public void Render(float containerWidth, int maxLines = 10)
    {
        // The three columns take 96% of the container between them; a width of 500 gives 70, 280
        // and 130.
        float rankWidth = containerWidth * 0.14f;
        float nameWidth = containerWidth * 0.56f;
        float scoreWidth = containerWidth * 0.26f;

        GUILayout.BeginVertical();
        IList<LeaderboardEntry> entries = PlayerData.Instance.Leaderboard;

        if (entries == null || entries.Count == 0)
        {
            GUILayout.Label("No entries", statsSkin.label);
        }
        else
        {
            for (int index = 0; index < entries.Count && index < maxLines; ++index)
            {
                GUILayout.BeginHorizontal();
                // Index 0 (rank 1) and every other even index use the box style, and odd indexes
                // use the label style. The score column copies the row's style with right
                // alignment added.
                GUIStyle style = (index % 2 == 0) ? statsSkin.box : statsSkin.label;
                GUIStyle rightAlign = new GUIStyle(style) {alignment = TextAnchor.MiddleRight};

                GUILayout.Label("" + (index + 1), style, GUILayout.Width(rankWidth));
                GUILayout.Label(entries[index].Name, style, GUILayout.Width(nameWidth));
                GUILayout.Label("" + entries[index].Score, rightAlign, GUILayout.Width(scoreWidth));
                GUILayout.EndHorizontal();
            }
        }
        GUILayout.EndVertical();
    }
}
