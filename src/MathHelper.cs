using UnityEngine;

public static class MathHelper
{
    // Angles are measured from +y, as Mathf.Atan2(x, y) gives them.
    public static Vector3 SetPostionOnCircleByAngle(float angle, float radius)
    {
        return new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f) * radius;
    }

    public static Vector2 RandomPositionOnCircle(float radius)
    {
        return SetPostionOnCircleByAngle(Random.Range(0f, 2f * Mathf.PI), radius);
    }

    public static Vector2 RandomPositionOnDisc(float maxRadius, float minRadius)
    {
        return SetPostionOnCircleByAngle(Random.Range(0f, 2f * Mathf.PI), Random.Range(minRadius, maxRadius));
    }

    // The point at that angle, offset units closer to the centre than the radius.
    public static Vector3 GetPositionAnt(float angle, float radius, float offset)
    {
        return SetPostionOnCircleByAngle(angle, radius - offset);
    }

    // Turns transform.up toward the origin.
    public static Quaternion Look2DCenter(Vector3 pos)
    {
        return Quaternion.Euler(0f, 0f, Mathf.Atan2(pos.x, -pos.y) * Mathf.Rad2Deg);
    }
}
