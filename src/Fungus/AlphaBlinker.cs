/*
 * Animates Alpha each frame as the product of two piecewise-linear signals: a slow wave that
 * alternately rises and falls between WaveMin and WaveMax, and a short distortion around 1. Each
 * signal picks a new target and duration when its current segment ends. Between those points it
 * interpolates from the last value to the next one by the fraction of the segment that has passed.
 * Nothing changes while AlphaMaster is 0.
 */
using System;
using UnityEngine;

namespace Fungus
{
	public class AlphaBlinker : AlphaModifier 
	{
		[Range(0f, 1f)]
		public float WaveMin = 0;
		
		[Range(0f, 1f)]
		public float WaveStepMin = 0;

		
		private float _waveDuration = 0;
		private float _lastWaveTime = 0;
		private float _distDuration = 0;
		private float _lastDistTime = 0;
			
		public bool Wave = true;
		[Range(0f, 1f)]
		public float WaveMax = 1;
		public float WaveLengthMin = 1;
		public float WaveLengthMax = 5;
		
		public bool Distort = true;
		[Range(0f, 2f)]
		public float DistortAmplitude = 0.2f;
		public float DistortLength = 0.2f;
		
		private bool _waveUp = true;
		
		private float _lastWave = 1;
		private float _nextWave = 1;
		
		private float _lastDist = 1;
		private float _nextDist = 1;
			
		///////////////////////////////////////////////
		
		void Update () 
		{
			// Returning here leaves Alpha at its last value and freezes the segment timers until
			// AlphaMaster becomes non-zero.
			if (AlphaMaster == 0)
			{
				return;
			}

			// Real time since startup ignores Time.timeScale, so the blinking continues while the
			// game is paused. The first frame always starts a new segment, because both durations
			// and start times begin at 0.
			float timeNow = Time.realtimeSinceStartup;
			
			if (Wave && timeNow > _lastWaveTime + _waveDuration)
			{
				_lastWave = _nextWave;
				_waveUp = !_waveUp;
				
				// A value outside the current bounds, for example after the bounds are changed in
				// the inspector, restarts from their midpoint.
				if (_lastWave < WaveMin || _lastWave > WaveMax)
				{
					_lastWave = (WaveMin + WaveMax) / 2;
				}
				
				// Each step moves at least WaveStepMin unless a bound stops it. With min 0.2, max
				// 1 and step 0.3: rising from 0.5 picks a value in 0.8..1, and falling from 0.6
				// picks one in 0.2..0.3.
				_nextWave = (_waveUp ? Mathf.Min(_lastWave + WaveStepMin, WaveMax) : Mathf.Max(_lastWave - WaveStepMin, WaveMin));
				
				_nextWave = UnityEngine.Random.Range(_waveUp ? _nextWave : WaveMin, _waveUp ? WaveMax : _nextWave);
				_waveDuration = UnityEngine.Random.Range(WaveLengthMin, WaveLengthMax);
				_lastWaveTime = timeNow;
			}
			
			if (Distort && timeNow > _lastDistTime + _distDuration)
			{
				_lastDist = _nextDist;
				
				// _nextDist is always 1 plus a value in the range -A/2 to A/2: it goes above one
				// after a segment that ended at or below one, and below one after one that ended
				// above, so distortion alternates around one.
				bool pos = _lastDist <= 1;
				
				_nextDist = 1 + UnityEngine.Random.Range(pos ? 0 : -DistortAmplitude/2, pos ? DistortAmplitude/2 : 0);
				
				// Each distortion segment lasts between half of DistortLength and all of it.
				_distDuration = UnityEngine.Random.Range(DistortLength/2, DistortLength);
				_lastDistTime = timeNow;
			}
			
			float wave = 1;
			float dist = 1;
				
			if (Wave)
			{
				// Mathf.Lerp clamps its fraction, so a value holds at its target once the
				// segment's time has passed.
				wave = Mathf.Lerp(_lastWave, _nextWave, (timeNow-_lastWaveTime) / _waveDuration);
			}
			
			if (Distort)
			{
				dist = Mathf.Lerp(_lastDist, _nextDist, (timeNow-_lastDistTime) / _distDuration);
			}
			
			if (Wave || Distort)
			{
				Alpha = wave * dist;
			}
		}
	}
}
