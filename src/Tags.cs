/// <summary>
/// Tag names given to scene objects; the scene and the scripts must use the same strings.
/// </summary>
public static class Tags
{
    public const string AMYLOID = "Amyloid";
    public const string AMYLOID_BOSS = "AmyloidBoss";
    public const string AMYLOID_CLUSTER = "AmyloidCluster";
    public const string BULLET = "Bullet";
    public const string ENEMY = "Enemy";
    public const string ENGINE = "Engine";
    public const string HEALING_EFFECT = "HealingEffect";
    public const string LEWY_BODY = "LewyBody";
    public const string LEWY_BODY_BOSS = "LewyBodyBoss";
    public const string PLAYER = "Player";
    public const string PROTECTIVEDRUG_EFFECT = "ProtectivedrugEffect";
    public const string UNHEALHTY_CELL = "UnhealthyCell";
    public const string UNHEALHTY_CELL_BOSS = "UnhealthyCellBoss";
}
