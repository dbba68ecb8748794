/*
 * Bobs the object along one axis. Each physics tick adds 3 to a counter, and on ticks where the
 * counter is even, iTween adds an instant offset of amplitude × sin(2π·(counter mod 200)/98) on
 * the chosen axis.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    int frameCnt=0;

    public enum Direction
    {
        X, Y, Z
    }

    public Direction _direction = Direction.X;
    public float amplitude = 0.2F;

    public void FixedUpdate()
    {
        frameCnt += 3;
        if (frameCnt >= 10000)
        {
            frameCnt = 0;
        }

        float a = Mathf.Sin(2.0f * Mathf.PI * (frameCnt % 200) / 98.0f);

        // Adding 3 makes the counter alternate odd and even, so an offset is applied on every
        // second tick.
        if ((frameCnt % 2) == 0)
        {
            switch (_direction)
            {

                case Direction.X:
                    iTween.MoveAdd(gameObject, new Vector3(amplitude * a, 0, 0), 0);
                    break;

                case Direction.Y:
                    iTween.MoveAdd(gameObject, new Vector3(0, amplitude * a, 0), 0);
                    break;

                case Direction.Z:
                    iTween.MoveAdd(gameObject, new Vector3(0, 0, amplitude * a), 0);
                    break;
            }
        }

    }
}
