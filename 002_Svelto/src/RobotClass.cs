/// <summary>
/// Robot classes. Because unknown is -1, Gunbed takes 0 and SMGTank takes 13, so the default value
/// is Gunbed, not unknown.
/// </summary>
public enum RobotClass
{
    unknown = -1,
    Gunbed,
    PlasmaDrone,
    PlasmaBomber,
    PlasmaHover,
    PlasmaTank,
    RailDrone,
    RailFlier,
    RailHover,
    RailTank,
    Scout,
    SMGDrone,
    Interceptor,
    SMGHover,
    SMGTank
}
