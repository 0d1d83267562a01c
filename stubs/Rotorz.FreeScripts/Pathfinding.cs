// Stand-in for the Rotorz free scripts: a motor that drives its Rigidbody toward a target velocity, a
// grid path search in the play plane around the walls (Default-layer colliders), and the 2D look-at
// rotation. Written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rotorz.FreeScripts
{
	public class SimpleMotor : MonoBehaviour
	{
		Rigidbody _rigidbody;

		public Vector3 TargetVelocity { get; set; }

		public bool IsMoving
		{
			get { return _rigidbody.velocity.magnitude > 0.01f; }
		}

		void Awake()
		{
			_rigidbody = GetComponent<Rigidbody>();
		}

		void FixedUpdate()
		{
			_rigidbody.velocity = TargetVelocity;
		}
	}

	public static class Pathfinder
	{
		const float CellSize = 0.5f;
		const float Clearance = 1.5f;
		const int SearchMargin = 20;
		const int WallLayerMask = 1;

		public static bool IsPointSolid(Vector3 point)
		{
			return Physics.CheckSphere(point, 0f, WallLayerMask);
		}

		/// <summary>
		/// Breadth-first search over grid cells that keep clear of the walls, within a margin around
		/// both ends. Fills path with from, the cells between, and to; false when no way exists.
		/// </summary>
		public static bool FindPath(Vector3 from, Vector3 to, List<Vector3> path)
		{
			path.Clear();
			if (IsPointSolid(to))
			{
				return false;
			}
			int startX = Cell(from.x), startY = Cell(from.y), goalX = Cell(to.x), goalY = Cell(to.y);
			int minX = Math.Min(startX, goalX) - SearchMargin, maxX = Math.Max(startX, goalX) + SearchMargin;
			int minY = Math.Min(startY, goalY) - SearchMargin, maxY = Math.Max(startY, goalY) + SearchMargin;
			var cameFrom = new Dictionary<(int, int), (int, int)> { [(startX, startY)] = (startX, startY) };
			var open = new Queue<(int, int)>();
			open.Enqueue((startX, startY));
			while (open.Count > 0)
			{
				(int x, int y) = open.Dequeue();
				if (x == goalX && y == goalY)
				{
					var cells = new List<Vector3>();
					for ((int, int) cell = (x, y); cell != (startX, startY); cell = cameFrom[cell])
					{
						cells.Add(new Vector3(cell.Item1 * CellSize, cell.Item2 * CellSize, to.z));
					}
					cells.Reverse();
					path.Add(from);
					path.AddRange(cells.GetRange(0, Math.Max(0, cells.Count - 1)));
					path.Add(to);
					return true;
				}
				for (int dx = -1; dx <= 1; dx++)
				{
					for (int dy = -1; dy <= 1; dy++)
					{
						var next = (x + dx, y + dy);
						if (next.Item1 < minX || next.Item1 > maxX || next.Item2 < minY || next.Item2 > maxY || cameFrom.ContainsKey(next))
						{
							continue;
						}
						bool isGoal = next.Item1 == goalX && next.Item2 == goalY;
						if (isGoal || !Physics.CheckSphere(new Vector3(next.Item1 * CellSize, next.Item2 * CellSize, to.z), Clearance, WallLayerMask))
						{
							cameFrom[next] = (x, y);
							open.Enqueue(next);
						}
					}
				}
			}
			return false;
		}

		static int Cell(float coordinate)
		{
			return (int)Math.Round(coordinate / CellSize);
		}
	}

	public static class TransformExtensions
	{
		/// <summary>
		/// The rotation about z that turns the transform's up toward the target.
		/// </summary>
		public static Quaternion GetLookAt2DRotation(this Transform transform, Vector3 target)
		{
			Vector3 direction = target - transform.position;
			return Quaternion.Euler(0, 0, (float)(Math.Atan2(direction.y, direction.x) * 180 / Math.PI) - 90);
		}
	}
}
