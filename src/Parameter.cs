/*
 * A value for a localised text; callers pass none (an empty array).
 */
public class Parameter
{
}
