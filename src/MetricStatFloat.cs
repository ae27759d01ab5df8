/*
 * Named float counter that writes its value into a metric dictionary as integer text under its
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MetricStatFloat
{
	// A simple conversion class for getting float stats into metric data
	// easily without having to transfer and convert later.  Add additional
	// functionality for us here if you need it.
	private float m_Value = 0;
	private string m_Name = "Unnamed";
	
	public MetricStatFloat( string lName)
	{
		m_Name = lName;
		Reset();
	}
	
	public void Reset()
	{
		m_Value = 0.0f;
	}
	
	public void Increment( float lValue)
	{
		m_Value += lValue;
	}
	
	public void Decrement( float lValue)
	{
		m_Value -= lValue;
	}

	public void Metric( Dictionary<string,string> lMetric)
	{
		// The cast truncates toward zero: 2.9 is reported as "2", and -1.5 as "-1".
		lMetric.Add( m_Name, ((int)m_Value).ToString());
	}
}
