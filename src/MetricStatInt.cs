/*
 * Named integer counter that writes its current value as text into a metric dictionary under its
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetricStatInt
{
	// A simple conversion class for getting int stats into metric data
	// easily without having to transfer and convert later.  Add additional
	// functionality for us here if you need it.
	private int m_Value = 0;
	private string m_Name = "Unnamed";

	public MetricStatInt( string lName)
	{
		m_Name = lName;
		Reset();
	}
	
	public void Reset()
	{
		m_Value = 0;
	}
	
	public void Increment( int lValue)
	{
		m_Value += lValue;
	}
	
	public void Decrement( int lValue)
	{
		m_Value -= lValue;
	}

	public void Metric( Dictionary<string,string> lMetric)
	{
		// Dictionary.Add throws if the name is already present, so each stat name must be unique
		// within one metric dictionary.
		lMetric.Add( m_Name, m_Value.ToString());	
	}
}
