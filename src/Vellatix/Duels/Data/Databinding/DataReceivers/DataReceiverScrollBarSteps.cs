using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vellatix.UI;

namespace Vellatix.Duels
{
	/// <summary>
	/// Used for shop weapon powers, read db parameteres / description file for future reference
	/// </summary>
	[RequireComponent(typeof(Scrollbar))]
	public class DataReceiverScrollBarSteps : DataReceiver
	{
		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(int))]
		private PropertyDelegate _maxStepsProperty;

		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(int))]
		private PropertyDelegate _maxStepsAvialableProperty;

		[SerializeField]
		[PropertyDelegateSettings(typeof(IDataSource), typeof(int))]
		private PropertyDelegate _currentStepProperty;

		//fireing messages

		[SerializeField]
		[MessageDelegateSettings(typeof(int))]
		private MessageDelegate[] _stepsChangedMessages;

		/// <summary>
		/// When set, a data update also fires _stepsChangedMessages.
		/// </summary>
		[SerializeField]
		private bool _fireChangeAfterUpdateReceiver;

		//porting from previous code

		//it could or should change, but we just don't know
		//DB parameters could eventually change
		//so we need to update our maxstep and avialablesteps
		//later not at the time of scene load 
		private int _maxAvailableSteps;
		private int _maxSteps;

		private bool _isDragging = false;
		private bool _justSetValue = false;
		private bool _fromMe = true;

		///<summary>
		///Use this for initialization
		///</summary>
		protected override bool Init()
		{
			//Caching standing data, wich remains the same unless data is changed in banks
			return (_maxStepsProperty.Initialize<int>() && _maxStepsAvialableProperty.Initialize<int>()
				&& _currentStepProperty.Initialize<int>());
		}

		protected override void OnUpdateReceiver()
		{
			var slider = GetComponent<Scrollbar>();

			_maxSteps = PropertyDelegateUtils.Get<int>(_maxStepsProperty) + 1; // + 1 because should have one more for the 0  
			slider.numberOfSteps = _maxSteps;

			int currentStep;
			currentStep = PropertyDelegateUtils.Get<int>(_currentStepProperty);
			_maxAvailableSteps = PropertyDelegateUtils.Get<int>(_maxStepsAvialableProperty);

			// Maps the step to 0..1; a max of 4 gives 5 steps, so step 2 becomes 0.4.
			CheckValue(currentStep*1.0f/_maxSteps, false, _fireChangeAfterUpdateReceiver);
		}

		protected override IEnumerable<object> GetDataSources()
		{
			yield return _maxStepsProperty.GetTarget();
			yield return _maxStepsAvialableProperty.GetTarget();
			yield return _currentStepProperty.GetTarget();
		}

		public void CheckValue(float value)
		{
			// Swallows the one callback caused by the clamp in the overload below.
			if (_justSetValue)
			{
				_justSetValue = false;
				return;
			}

			//lo hago por referencia en vez de por valor porque sino no esta agarrando el new currentStep, y valores aproximados
			//en el gui cambiaban, ej; en vez de ser 0.4999900007 era 0.5000010
			//creo que tiene que ver con el cambio decimal, y eso lo cambia no solo en el slider(en donde converti el rango a 1-10 ok, se ve en decimal y todo)
			//sino tambien en el internal value
			if (_fromMe)
			{
				_fromMe = false;
			}
			else
			{
				CheckValue(value, true, true);
			}
		}

		public void CheckValue(float value, bool fromGame, bool fireChanged)
		{
			var guiScrollBar = GetComponent<GUIScrollBar>();

			// Highest reachable fraction; 3 available of 5 steps gives 0.6.
			float newMaxValue = 1.0f * _maxAvailableSteps/ _maxSteps;


			
			if (guiScrollBar != null)
			{
				guiScrollBar.maxValue = newMaxValue; //thes only should change when stats have changed on the server
			}

			bool hasJustChanged = false;

			// A value above the cap is clamped and always fires a change.
			if (newMaxValue < value)
			{
				hasJustChanged = true;
				fireChanged = true;
			}

			value = (value < newMaxValue) ? value : newMaxValue;

			// Game values apply unless the user is dragging; clamped values always apply.
			if ((!fromGame && !_isDragging) || hasJustChanged)
			{
				//found this from the original shop values
				//it make sense, but at first i didn't knew it was  for hasJustChanged purposes
				if (hasJustChanged)
				{
					_justSetValue = true;
				}

				_fromMe = true;

				if (guiScrollBar != null)
				{
					guiScrollBar.SetValue(value);
				}
				else
				{
					GetComponent<Scrollbar>().value = value;
				}
			}


			if (fireChanged)
			{
				//the rest is kind of hard to catch, since it sets the level of the upgrade
				//which is a value from 0 to the current MaxStep,
				//if set a new value of 0.0000x it returns a 01
				//if over 1 , it returns the current max steps set
				//if hasJustChanged it returns the value of the maxAvaialbesteps, since it will be smaller then the steps set

				//basically, this means our current value, as it should be, the step we already level up
				//but it was nice to remark this is not just a value between 0 and 1, but waht our current step is
				int returnValue = (value > 0) ? Mathf.FloorToInt(value*_maxSteps) : 0;

				// Value 0.6 with 5 steps sends step 3; a rounding result like 0.5999 floors to 2.
				var args = new object[] {returnValue};
				MessageDelegateUtils.TryInvoke(_stepsChangedMessages, args);
			}
		}

		public void OnBeginDrag(BaseEventData data)
		{
			// Wired to drag events so game updates do not move the bar under the finger.
			_isDragging = true;
		}

		public void OnPointerUp(BaseEventData data)
		{
			_isDragging = false;

		}
	}
}
