using System;
using UnityEngine;
using TimeManagerEngine;

/// <summary>
/// Drives the level's car: from the car start point in to the car enter point when the level starts, and back out
/// to the start point when the tasks are done. The points come with the level data (ObjectsManager.LoadData).
/// </summary>
public class CarController : MonoBehaviour
{
	public static BaseObject enterObj; // kObject_car_enter
	public static BaseObject exitObj;  // kObject_car_start: where the car comes from and leaves to

	public static bool isLeaved;

	public static event Action OnMachineArrived;

	private static bool isArrived;
	private static bool isLeaving;

	// MovableCar sets it when it gets where it was sent
	public static bool IsArrived
	{
		get { return isArrived; }
		set
		{
			isArrived = value;
			if (!isArrived)
				return;

			// While leaving, reaching the start point only sets isLeaved; OnMachineArrived is
			// raised only for the trip in.
			if (isLeaving)
				isLeaved = true;
			else if (OnMachineArrived != null)
				OnMachineArrived();
		}
	}

	[SerializeField]
	private MovableCar car;

	private void Awake()
	{
		// These are static and outlive the scene, so each load clears them.
		isLeaved = false;
		isArrived = false;
		isLeaving = false;
	}

	private void Start()
	{
		wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted += Leave;
	}

	private void OnDestroy()
	{
		if (wqLocalSingletonBehaviour<TaskManager>.Inited)
			wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted -= Leave;

		// the points belong to this level
		enterObj = null;
		exitObj = null;
	}

	public void ArriveAtLevel()
	{
		if (enterObj == null) // no car on this level
		{
			IsArrived = true;
			return;
		}

		Vector3 pos = exitObj.transform.position;
		// Keeps the car's own z; only x and y come from the start point.
		pos.z = car.transform.position.z;
		car.transform.position = pos;
		car.ObjectPathPoint = exitObj.ObjectPathPoint;

		car.MoveTo(enterObj.ObjectPathPoint, false);
	}

	// for the ones that wait for the car: a level without a car has it arrived at once
	public void Check()
	{
		if (enterObj == null)
			IsArrived = true;
	}

	private void Leave()
	{
		wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted -= Leave;

		// Set before moving so the coming arrival counts as leaving; isArrived is cleared through
		// the field so nothing is reported.
		isLeaving = true;
		isArrived = false;

		if (enterObj == null) // no car on this level
		{
			IsArrived = true;
			return;
		}

		car.MoveTo(exitObj.ObjectPathPoint, true);
	}
}
