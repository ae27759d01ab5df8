/*
 * A value put into a localised text in place of {Name}.
 */
public class Parameter
{
	public string Name;
	public string Value;
}
