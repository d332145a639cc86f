/*
 * Marks a cube's behaviour (jets, hover blades) that may be switched off while it is off screen.
 */
internal interface IDisableOffScreen
{
}
