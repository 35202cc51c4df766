/*
 * Cycles ambient light and fog colour through a 24-entry hourly colour table over a day lasting
 * time_day_night seconds, blending linearly between the current and next hour.
 */
using UnityEngine;

public class WeatherDayNight : MonoBehaviour {
	float currTime;
	public int time_day_night = 60;
	public int start_hour = 10;
	Color[] sun = new Color[24]{ new Color(0.0392156877f,0.0392156877f,0.0392156877f), new Color(0.0784313753f,0.0784313753f,0.0784313753f),
		new Color(0.117647059f,0.117647059f,0.117647059f), new Color(0.223529413f,0.152941182f,0.137254909f), 
		new Color(0.329411775f,0.188235298f,0.156862751f), new Color(0.43529412f,0.223529413f,0.176470593f), 
		new Color(0.541176498f,0.258823544f,0.196078435f), new Color(0.6627451f,0.298039228f,0.211764708f), 
		new Color(0.772549033f,0.533333361f,0.474509805f), new Color(0.882352948f,0.768627465f,0.737254918f), 
		Color.white, Color.white, Color.white,Color.white, Color.white, Color.white, Color.white, Color.white,new Color(0.882352948f,0.768627465f,0.737254918f), 
		new Color(0.772549033f,0.533333361f,0.474509805f), new Color(0.6627451f,0.298039228f,0.211764708f), 
		new Color(0.6627451f,0.298039228f,0.211764708f), new Color(0.352941185f,0.168627456f,0.125490203f), 
		new Color(0.0784313753f,0.0784313753f,0.0784313753f) };
	
	void Start () {
		// Starts partway into the day; with the defaults, 10 * 60 / 24 gives 25 seconds.
		currTime += start_hour * time_day_night / 24.0f;
	}
	
	void FixedUpdate () {
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
		currTime += Time.deltaTime;
		if(currTime >= time_day_night)
			currTime = 0;
		// Maps elapsed seconds to hours; with a 60 s day, 41 s gives 16.4, so hour 16 blends 40%
		// toward hour 17.
		float tmp = currTime * 24 / time_day_night;
		int curHour = Mathf.FloorToInt(tmp);
		int nextHour = curHour+1;
		// Hour 23 blends toward hour 0, wrapping the table.
		if (nextHour == 24) nextHour = 0;
		float t = tmp - curHour;
		RenderSettings.ambientLight = RenderSettings.fogColor = Color.Lerp(sun[curHour], sun[nextHour], t);
	}
}
