/*
 * Builds vertex lists for straight lines, stepped polylines, cubic and any-degree Bezier curves,
 * circular arcs through three points and Catmull-Rom splines, as static helpers with no shared
 * state. Most shapes come in pairs: one overload writes the points into a LineRenderer, setting
 * width, then vertex count, then each position, and a twin only returns the Vector3 array. The
 * cubic Bezier uses CubeBezier, while the any-degree Bezier weights its control points through
 * PointBezier, Bezier, GroupSort and jie_cheng. The arc code chains GetCircle for the centre, then
 * GetCenterRadian and GetRadianZero for angles, and then samples the circle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class DrawGraphics
{
    /// <summary>
    /// 绘制一条直线
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="startWidth"></param>
    /// <param name="endWidth"></param>
    /// <returns></returns>
    public static bool DrawLine(LineRenderer renderer, Vector3 startPoint, Vector3 endPoint, float startWidth, float endWidth)
    {
        // A null renderer returns false and nothing changes; otherwise the line becomes exactly
        // two vertices, discarding whatever vertex count the renderer held.
        if (null == renderer)
        {
            return false;
        }
        renderer.SetWidth(startWidth, endWidth);
        renderer.SetVertexCount(2);
        renderer.SetPosition(0, startPoint);
        renderer.SetPosition(1, endPoint);
        return true;
    }

    /// <summary>
    /// 只绘制一条直线，返回顶点数组
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <returns></returns>
    public static Vector3[] DrawLine(Vector3 startPoint, Vector3 endPoint)
    {
        // Returns the two endpoints unchanged, with no sampling in between, and draws nothing.
        Vector3[] vlinePoints = new Vector3[2];
        vlinePoints[0] = startPoint;
        vlinePoints[1] = endPoint;

        return vlinePoints;
    }

    /// <summary>
    /// 绘制一条直线
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="startWidth"></param>
    /// <param name="endWidth"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static bool DrawLine(LineRenderer renderer, Vector3 startPoint, Vector3 endPoint, float startWidth, float endWidth,float segments)
    {
        if (null == renderer)
        {
            return false;
        }
        List<Vector3> listPoints = new List<Vector3>();
        Vector3 v3Length = endPoint - startPoint;
        // segments is a distance, not a count: the step vector has that length along the line.
        // Example: start (0,0,0), end (10,0,0) and segments 3 give x = 0, 3, 6, 9 and 10.
        Vector3 v3Segments = v3Length.normalized * segments;      
        float iTotalLength = (v3Segments).magnitude;
        Vector3 v3point = startPoint; 
        listPoints.Add(v3point);
        // When start equals end, the normalized direction is zero, so the step is zero and the
        // first test fails at once; the result is start, start, end.
        while (true)
        {
            v3point = v3point + v3Segments;
            float iLength = Vector3.Distance(endPoint, v3point);
            // Keep stepping while more than one step remains to the end; the last stepped point,
            // unless a first step longer than the line passed the end, and then the exact end
            // point are appended, so the final gap is at most one step.
            if (iLength > iTotalLength)
            {
                listPoints.Add(v3point);
            }
            else
            {
                // The dot test keeps the last stepped point only if it has not passed the end; for
                // end x=2 and step 3, the point at x=3 is dropped and the result is 0 and 2.
                if (Vector3.Dot(endPoint - v3point, v3Segments) >= 0) listPoints.Add(v3point);
                // The exact end point is appended rather than a stepped position, so float drift
                // from repeated addition never moves where the line ends.
                listPoints.Add(endPoint);
                break;
            }
        }

        // SetPosition can only address indices below the vertex count, so the count is set before
        // the positions are written.
        renderer.SetWidth(startWidth, endWidth);
        renderer.SetVertexCount(listPoints.Count);
        for (int iPoint = 0; iPoint < listPoints.Count; iPoint++)
        {
            renderer.SetPosition(iPoint, listPoints[iPoint]);
        }           
        return true;
    }

    /// <summary>
    /// 绘制一条直线，返回顶点数组
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static Vector3[] DrawLine(Vector3 startPoint, Vector3 endPoint,float segments)
    {
        // Uses the same stepping rule as the renderer overload (segments is a step length and the
        // exact end point comes last), but returns the points instead of drawing them.
        List<Vector3> listPoints = new List<Vector3>();
        Vector3 v3Length = endPoint - startPoint;
        Vector3 v3Segments = v3Length.normalized * segments;
        float iTotalLength = (v3Segments).magnitude;
        Vector3 v3point = startPoint;
        listPoints.Add(v3point);
        while (true)
        {
            v3point = v3point + v3Segments;
            float iLength = Vector3.Distance(endPoint, v3point);
            if (iLength > iTotalLength)
            {
                listPoints.Add(v3point);
            }
            else
            {
                if (Vector3.Dot(endPoint - v3point, v3Segments) >= 0) listPoints.Add(v3point);
                listPoints.Add(endPoint);
                break;
            }
        }
        Vector3[] vPoints = new Vector3[listPoints.Count];
        for (int iPoint = 0; iPoint < listPoints.Count; iPoint++)
        {
            vPoints[iPoint] = listPoints[iPoint];
        }
        return vPoints;
    }


    /// <summary>
    /// 绘制任意多条直线
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="arrayV3Points"></param>
    /// <param name="startWidth"></param>
    /// <param name="endWidth"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static bool DrawPolyLine(LineRenderer renderer, Vector3[] arrayV3Points, float startWidth, float endWidth, float segments)
    {
        // A null renderer or null array returns false; an empty array still throws when index 0 is
        // read, and a single point produces a one-vertex line.
        if (null == renderer || null == arrayV3Points)
        {
            return false;
        }
        List<Vector3> listPoints = new List<Vector3>();
        // The first vertex is added once here; each segment below adds its stepped points and its
        // own end vertex, so a shared corner appears only once.
        Vector3 v3point = arrayV3Points[0];
        listPoints.Add(v3point);
        for (int iVertex = 0; iVertex < arrayV3Points.Length - 1; iVertex++)
        {
            Vector3 v3Length = arrayV3Points[iVertex + 1] - arrayV3Points[iVertex];
            // The step is rebuilt for each segment. Example: points (0,0,0), (5,0,0), (5,4,0) with
            // segments 2 give (0,0), (2,0), (4,0), (5,0), (5,2), (5,4). A remaining distance of
            // exactly one step falls to the else branch.
            Vector3 v3Segments = v3Length.normalized * segments;
            float iTotalLength = (v3Segments).magnitude;
            // Stepping restarts from each segment's own start vertex, so spacing does not carry
            // over a corner; a repeated vertex has a zero step and adds two more copies of itself.
            v3point = arrayV3Points[iVertex];
            while (true)
            {
                v3point = v3point + v3Segments;
                float iLength = Vector3.Distance(arrayV3Points[iVertex + 1], v3point);
                if (iLength > iTotalLength)
                {
                    listPoints.Add(v3point);
                }
                else
                {
                    if (Vector3.Dot(arrayV3Points[iVertex + 1] - v3point, v3Segments) >= 0) listPoints.Add(v3point);
                    listPoints.Add(arrayV3Points[iVertex + 1]);
                    break;
                }
            }
        }
        renderer.SetWidth(startWidth, endWidth);
        renderer.SetVertexCount(listPoints.Count);
        for (int iPoint = 0; iPoint < listPoints.Count; iPoint++)
        {
            renderer.SetPosition(iPoint, listPoints[iPoint]);
        }           
        return true;
    }

    /// <summary>
    /// 绘制任意多条直线，返回顶点数组
    /// </summary>
    /// <param name="arrayV3Points"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static Vector3[] DrawPolyLine(Vector3[] arrayV3Points, float segments)
    {       
        // Uses the same per-segment stepping as the renderer overload and returns the points; a
        // null or empty array throws at the first index read.
        List<Vector3> listPoints = new List<Vector3>();
        Vector3 v3point = arrayV3Points[0];
        listPoints.Add(v3point);
        for (int iVertex = 0; iVertex < arrayV3Points.Length - 1; iVertex++)
        {
            Vector3 v3Length = arrayV3Points[iVertex + 1] - arrayV3Points[iVertex];
            Vector3 v3Segments = v3Length.normalized * segments;
            float iTotalLength = (v3Segments).magnitude;
            v3point = arrayV3Points[iVertex];
            while (true)
            {
                v3point = v3point + v3Segments;
                float iLength = Vector3.Distance(arrayV3Points[iVertex + 1], v3point);
                if (iLength > iTotalLength)
                {
                    listPoints.Add(v3point);
                }
                else
                {
                    if (Vector3.Dot(arrayV3Points[iVertex + 1] - v3point, v3Segments) >= 0) listPoints.Add(v3point);
                    listPoints.Add(arrayV3Points[iVertex + 1]);
                    break;
                }
            }
        }
        Vector3[] vPoints = new Vector3[listPoints.Count];
        for (int iPoint = 0; iPoint < listPoints.Count; iPoint++)
        {
            vPoints[iPoint] = listPoints[iPoint];
        }
        return vPoints;
    }

    /// <summary>
    /// 计算立方体贝塞尔曲线坐标点
    /// B(t)=P0(1-t)^3+3P1t(1-t)^2+3P2t^2(1-t)+P3t^3
    /// </summary>
    /// <param name="s"></param>
    /// <param name="st"></param>
    /// <param name="end"></param>
    /// <param name="endTangent"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    private static Vector3 CubeBezier(Vector3 s, Vector3 st, Vector3 end, Vector3 endTangent, float t)
    {
        // rt is the weight toward the start. At t=0.5 the four Bernstein terms take 1/8, 3/8, 3/8
        // and 1/8 of their points.
        float rt = 1 - t;
        // Cubic Bernstein form with s and end as the curve ends and st and endTangent as the two
        // inner control points; t=0 gives s, t=1 gives end.
        Vector3 rst = s * rt * rt * rt + 3 * st * rt * rt * t + 3 * endTangent * rt * t * t + end * t * t * t;
        return rst;
    }
    /// <summary>
    /// 绘制贝塞尔曲线(4个顶点计算)
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="start"></param>起点
    /// <param name="startTangent"></param>控制顶点(影响起点直线的方向和曲度)
    /// <param name="end"></param>终点
    /// <param name="endTangent"></param>控制顶点(影响结束点直线的方向和曲度)
    /// <param name="width"></param>线宽
    /// <param name="segments"></param>顶点数量(影响直线段的数量，segments越高，曲线越精致)
    public static Vector3[] DrawBezier(LineRenderer renderer, Vector3 start, Vector3 startTangent, Vector3 end, Vector3 endTangent, float width, int segments)
    {
        // Produces segments+1 vertices at t = i/segments; segments 4 places them at t 0, 0.25,
        // 0.5, 0.75 and 1. Vertex 0 is written directly because t=0 gives start, and segments 0
        // leaves only start.
        Vector3[] vlinePoints = new Vector3[segments+1];
        renderer.SetWidth(width, width);
        renderer.SetVertexCount(segments + 1);
        renderer.SetPosition(0, start);
        vlinePoints[0] = start;
        for (int i = 1; i <= segments; i++)
        {
            // Dividing by (float)segments keeps the parameter fractional; integer division would
            // give 0 for every i below segments.
            Vector3 pos = CubeBezier(start, startTangent, end, endTangent, i / (float)segments);
            renderer.SetPosition(i, pos);
            vlinePoints[i] = pos;
        }

        return vlinePoints;
    }

    /// <summary>
    /// 绘制贝塞尔曲线,返回顶点数组
    /// </summary>
    /// <param name="start"></param>
    /// <param name="startTangent"></param> 
    /// <param name="end"></param>
    /// <param name="endTangent"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static Vector3[] DrawBezier(Vector3 start, Vector3 startTangent, Vector3 end, Vector3 endTangent, int segments)
    {
        // Uses the same t = i/segments sampling without a renderer; the last entry is exactly end
        // because every other term carries rt = 0 there.
        Vector3[] vlinePoints = new Vector3[segments+1];
        vlinePoints[0] = start;
        for (int i = 1; i <= segments; i++)
        {
            Vector3 pos = CubeBezier(start, startTangent, end, endTangent, i / (float)segments);
            vlinePoints[i] = pos;
        }
        return vlinePoints;
    }

    /// <summary>
    /// 取Bezier点
    /// </summary>
    /// <param name="t"></param>变动量
    /// <param name="arrayPoints"></param>顶点
    /// <returns></returns>
    private static Vector3 PointBezier(float t, Vector3[] arrayPoints)
    {
        // Sums every control point weighted by its Bernstein term of degree n-1. For three points
        // at t=0.5 the weights are 0.25, 0.5 and 0.25; an empty array returns the zero vector.
        float xs = 0, ys = 0, zs = 0;
        var n = arrayPoints.Length;
        for (var i = 0; i < n; i++)
        {
            var pI = Bezier(n - 1, i, t);
            xs += arrayPoints[i].x * pI;
            ys += arrayPoints[i].y * pI;
            zs += arrayPoints[i].z * pI;
        }
        return new Vector3(xs, ys, zs);
    }
    /// <summary>
    /// List twin of the array version with the same weighting; an empty list also gives the zero
    /// vector.
    /// </summary>
    private static Vector3 PointBezier(float t, List<Vector3> arrayPoints)
    {
        float xs = 0, ys = 0, zs = 0;
        var n = arrayPoints.Count;
        for (var i = 0; i < n; i++)
        {
            var pI = Bezier(n - 1, i, t);
            xs += arrayPoints[i].x * pI;
            ys += arrayPoints[i].y * pI;
            zs += arrayPoints[i].z * pI;
        }
        return new Vector3(xs, ys, zs);
    }

    /// <summary>
    /// 函数B(t) = Σ(P_i,n * B_i,n(t)), 0 <= t <= 1, 0 <= i <= n
    /// </summary>
    /// <param name="n"></param>
    /// <param name="k"></param>
    /// <param name="t"></param>
    /// <returns></returns>
    static float Bezier(int n, int k, float t)
    {
        // Weight C(n,k)·t^k·(1-t)^(n-k). Math.Pow(0,0) is 1, so at t=0 only k=0 keeps a nonzero
        // weight and at t=1 only k=n does, which pins the curve to its first and last control
        // points.
        return GroupSort(n, k) * (float)System.Math.Pow(t, k) * (float)System.Math.Pow(1 - t, n - k);
    }

    /// <summary>
    /// 排列组合合计 C(k,n) = n!/(k!*(n-k)!);
    /// </summary>
    /// <param name="n"></param>
    /// <param name="k"></param>
    /// <returns></returns>
    static float GroupSort(int n, int k)
    {
        // Computes C(n,k) as n!/(k!(n-k)!); for n=3 and k=1 this is 6/(1·2) = 3.
        double n1 = jie_cheng(n);
        double n2 = jie_cheng(k) * jie_cheng(n - k);
        // Factorials in double, so a curve with more than 13 control points keeps its weights.
        return (float)(n1 / n2);
    }
    /// <summary>
    /// Factorial of i in double; returns 1 for 0 or negative input.
    /// </summary>
    static double jie_cheng(int i)
    {
        // The product starts at 1, so 0! is 1 and both C(n,0) and C(n,n) come out as 1.
        double n = 1;
        for (int j = 1; j <= i; j++)
        {
            n = n * j;
        }
        return n;
    }
    /// <summary>
    /// 绘制任意顶点数的Bezier曲线
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="arrayPoints"></param>
    /// <param name="width"></param>
    /// <param name="segments"></param>
    public static Vector3[] DrawBezier(LineRenderer renderer, Vector3[] arrayPoints, float width, int segments)
    {
        // Samples t from 0 in steps of 0.01, then adds t=1 explicitly so the curve reaches the
        // last control point. The t=0 point is added both here and on the first loop pass.
        Vector3 pixel = PointBezier(0, arrayPoints);
        List<Vector3> lisPoints = new List<Vector3>();
        lisPoints.Add(pixel);
        // Adding 0.01f repeatedly in float accumulates rounding, so the exact number of loop
        // samples depends on that drift (about one hundred); the explicit t=1 sample covers the
        // end either way.
        for (float t = 0; t < 1; t += 0.01f)
        {
            pixel = PointBezier(t, arrayPoints);
            lisPoints.Add(pixel);
        }
        pixel = PointBezier(1, arrayPoints);
        lisPoints.Add(pixel);
        // Width is equal at both ends; each point goes to the renderer and into the returned array
        // in the same pass.
        renderer.SetWidth(width, width);
        renderer.SetVertexCount(lisPoints.Count);
        Vector3[] vlinePoints = new Vector3[lisPoints.Count];
        for (int i = 0; i < lisPoints.Count; i++)
        {
            renderer.SetPosition(i, lisPoints[i]);
            vlinePoints[i] = lisPoints[i];
        }
        return vlinePoints;
    }

    /// <summary>
    /// 绘制任意顶点数的Bezier曲线,并返回顶点数组Vector3[]
    /// </summary>
    /// <param name="arrayPoints"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static Vector3[] DrawBezier(Vector3[] arrayPoints, int segments)
    {
        // Uses the same 0.01 sampling, with t=0 twice and t=1 last, returned without drawing.
        Vector3 pixel = PointBezier(0, arrayPoints);
        List<Vector3> lisPoints = new List<Vector3>();
        lisPoints.Add(pixel);
        for (float t = 0; t < 1; t += 0.01f)
        {
            pixel = PointBezier(t, arrayPoints);
            lisPoints.Add(pixel);
        }
        pixel = PointBezier(1, arrayPoints);
        lisPoints.Add(pixel);

        Vector3[] vlinePoints = new Vector3[lisPoints.Count];
        for (int i = 0; i < lisPoints.Count; i++)
        {
            vlinePoints[i] = lisPoints[i];
        }
        return vlinePoints;
    }

    /// <summary>
    /// 绘制任意顶点数的Bezier曲线,并返回顶点数组Vector3[]
    /// </summary>
    /// <param name="listPoints"></param>
    /// <param name="segments"></param>
    /// <returns></returns>
    public static Vector3[] DrawBezier(List<Vector3> listPoints, int segments)
    {
        // List version of the same sampling, which feeds the List overload of PointBezier.
        Vector3 pixel = PointBezier(0, listPoints);
        List<Vector3> lisPoints = new List<Vector3>();
        lisPoints.Add(pixel);
        for (float t = 0; t < 1; t += 0.01f)
        {
            pixel = PointBezier(t, listPoints);
            lisPoints.Add(pixel);
        }
        pixel = PointBezier(1, listPoints);
        lisPoints.Add(pixel);

        Vector3[] vlinePoints = new Vector3[lisPoints.Count];
        for (int i = 0; i < lisPoints.Count; i++)
        {
            vlinePoints[i] = lisPoints[i];
        }
        return vlinePoints;
    }

    /// <summary>
    /// 求三点所在的圆
    /// 已知坐标点Point1，Point2和Point3可以得到一段具体的圆弧，Point1，Point2为起点和终点，Point3为方向   
    /// </summary>
    /// <param name="vector2Point1"></param>
    /// <param name="vector2Point2"></param>
    /// <param name="vector2Point3"></param>
    /// <returns></returns>
    public static Circle GetCircle(Vector2 vector2Point1, Vector2 vector2Point2, Vector2 vector2Point3)
    {
        // a,b and c,d are the offsets of Point2 and Point3 from Point1; e and f are the right-hand
        // sides of the two perpendicular-bisector equations, and g is twice the cross product
        // ad-bc, so the centre is solved by Cramer's rule.
        Circle mCircle = new Circle();
        float a = vector2Point2.x - vector2Point1.x;
        float b = vector2Point2.y - vector2Point1.y;
        float c = vector2Point3.x - vector2Point1.x;
        float d = vector2Point3.y - vector2Point1.y;

        float e = a * (vector2Point1.x + vector2Point2.x) + b * (vector2Point1.y + vector2Point2.y);
        float f = c * (vector2Point1.x + vector2Point3.x) + d * (vector2Point1.y + vector2Point3.y);
        // Collinear points make g zero, and the float division then yields an infinite or NaN
        // centre and radius.
        float g = 2.0f * (a * (vector2Point3.y - vector2Point2.y) - b * (vector2Point3.x - vector2Point2.x));

        // Example: (0,0), (2,0), (0,2) give a=2, b=0, c=0, d=2, e=4, f=4, g=8, so the centre is
        // (1,1) and the radius is √2.
        mCircle.xCircle = (d * e - b * f) / g;
        mCircle.yCircle = (a * f - c * e) / g;
        mCircle.mRadius = (float)System.Math.Sqrt((mCircle.xCircle - vector2Point1.x) * (mCircle.xCircle - vector2Point1.x) + (mCircle.yCircle - vector2Point1.y) * (mCircle.yCircle - vector2Point1.y));
        return mCircle;
    }

    /// <summary>
    /// 获得弧度
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="vector2Point1"></param>
    /// <param name="vector2Point3"></param>
    /// <returns></returns>
    public static float GetRadian(Circle circle, Vector2 vector2Point1, Vector2 vector2Point3)
    {
        // Central angle from the chord, 2·asin(chord/2r), which always lies between 0 and π and so
        // measures the shorter arc. Example: chord 2 on radius √2 gives 2·asin(0.707) = π/2.
        float radian = 2 * (float)System.Math.Asin(0.5f * Vector2.Distance(vector2Point1, vector2Point3) / circle.mRadius);
        return radian;
    }

    /// <summary>
    /// 获得以 y=0 直线的为零度的弧度
    /// </summary>
    /// <param name="vector2Point"></param>
    /// <returns></returns>
    public static float GetRadianZero(Vector2 vector2Point)
    {
        // Vector2.Angle is unsigned, from 0 to 180 degrees, so points below the x axis map to 360
        // minus it; the result runs from 0 up to just under 360 degrees counterclockwise from +x
        // before conversion to radians. Example: (0,-1) gives 270 degrees, 3π/2.
        float piZero = Mathf.PI / 180;
        float angle = 0;
        if (vector2Point.y < 0)
        {
            angle = 360 - Vector2.Angle(vector2Point, new Vector2(1, 0));
        }
        else if (vector2Point.y == 0)
        {
            if (vector2Point.x < 0)
            {
                angle = 180;
            }
            else
            {
                angle = 0;
            }
        }
        else
        {
            angle = Vector2.Angle(vector2Point, new Vector2(1, 0));
        }
        return piZero * angle;
    }

    /// <summary>
    /// 求对应圆心的弧度
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="vector2Point1"></param>
    /// <returns></returns>
    public static float GetCenterRadian(Circle circle, Vector2 vector2Point1)
    {
        // Angle of the point about the circle's centre, in the 0 to 2π range produced by
        // GetRadianZero.
        Vector2 vector2Point = vector2Point1 - new Vector2(circle.xCircle, circle.yCircle);
        float radian = GetRadianZero(vector2Point);
        return radian;
    }

    /// <summary>
    /// 求相对于数组原点的弧度
    /// </summary>
    /// <param name="vector2Center"></param>
    /// <param name="vector2Point1"></param>
    /// <returns></returns>
    public static float GetCenterRadian(Vector2 vector2Center,Vector2 vector2Point1)
    {
        // Same as the Circle overload but around any centre; DrawCircleCurves uses it to read
        // directions as seen from Point3.
        Vector2 vector2Point = vector2Point1 - vector2Center;
        float radian = GetRadianZero(vector2Point);
        return radian;
    }

    /// <summary>
    /// 获得弧长
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="vector2Point1"></param>
    /// <param name="vector2Point3"></param>
    /// <returns></returns>
    public static float GetArcLength(Circle circle, Vector2 vector2Point1, Vector2 vector2Point3)
    {
        // Uses the chord-based angle, so the result is the shorter arc's length; radius √2 and
        // angle π/2 give about 2.22.
        float radian = GetRadian(circle, vector2Point1, vector2Point3);
        // Arc length r*angle.
        float arcLength = circle.mRadius * radian;
        return arcLength;
    }

    /// <summary>
    /// 获得弧长
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="radian"></param>
    /// <returns></returns>
    public static float GetArcLength(Circle circle, float radian)
    {
        // Radius 1 and PI radians give PI.
        float arcLength = circle.mRadius * radian;
        return arcLength;
    }

    /// <summary>
    /// LineRenderer绘制圆弧，绘制顶点坐标需要有三个绘制的直线，并且顶点坐标的Z轴需要统一，否则没有绘制的效果
    /// LineRenderer.SetPositions()方式可以实现在一个面动画直接画出图形，如果多个点的Z轴不相同时为空间坐标系画直线
    /// Circle类绘制圆弧，绘制顶点坐标需要有三个绘制的直线，并且顶点坐标的Z轴需要统一，否则没有绘制的效果
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="ve3Point1"></param>
    /// <param name="ve3Point2"></param>
    /// <param name="ve3Point3"></param>
    /// <param name="width"></param>
    public static Vector3[] DrawCircleCurves(LineRenderer renderer,Vector3 ve3Point1,Vector3 ve3Point2,Vector3 ve3Point3,float width)
    {
        // Assigning a Vector3 to a Vector2 drops z, so the circle is solved in the xy plane and
        // every vertex later takes Point1's z.
        Vector2 vector2Point1 = ve3Point1;
        Vector2 vector2Point2 = ve3Point2;
        Vector2 vector2Point3 = ve3Point3;
        // The arc runs from Point1 to Point3: startRadian and endRadian are their angles about the
        // centre, and Point2 only decides the direction.
        Circle mCircle = GetCircle(vector2Point1, vector2Point2, vector2Point3);
        float startRadian = GetCenterRadian(mCircle, vector2Point1);
        float endRadian = GetCenterRadian(mCircle, vector2Point3);

        // Step in radians, chosen so each step covers r·segment = 1/(2π), about 0.16 world units
        // of arc, whatever the radius.
        float segment = 1.0f/(mCircle.mRadius * Mathf.PI * 2);
        // radianLeft and radianRight are the directions from Point3 to Point1 and to Point2; their
        // difference, read modulo 2π, tells which way round the circle Point2 lies.
        float radianLeft = GetCenterRadian(vector2Point3, vector2Point1);
        float radianRight = GetCenterRadian(vector2Point3, vector2Point2);
        float radianTime = radianLeft - radianRight;
        // A difference in (0,π) or below -π selects a negative step and pulls endRadian below
        // startRadian, so the angle decreases along the arc.
        if ((radianTime < System.Math.PI && radianTime > 0)||(radianTime < -System.Math.PI))
        {
            segment = -segment;
            if (endRadian > startRadian)
            {
                endRadian -= (2 * Mathf.PI);
            }
        }

        // A difference in (-π,0) or above π keeps the positive step and lifts endRadian above
        // startRadian. At exactly 0 or ±π neither branch runs, so the step stays positive and
        // endRadian is left as computed.
        if ((radianTime > -System.Math.PI && radianTime < 0) || (radianTime > System.Math.PI))
        {

            if (endRadian < startRadian)
            {
                endRadian += (2 * Mathf.PI);
            }
        }

        // In both branches above, the span and the step share a sign, so the truncated quotient is
        // a non-negative count. Example: a half circle of radius 1 spans π, and π divided by
        // 1/(2π) is about 19.7, giving 19 steps and 20 vertices.
        int segments = (int)((endRadian - startRadian) / segment);
        Vector3[] vlinePoints = new Vector3[segments+1];
        float radian = startRadian;
        // Fills every slot but the last by stepping the angle from startRadian; the last slot is
        // then set to Point3 itself, so the arc ends exactly there even though truncation left it
        // short.
        for(int i=0;i<vlinePoints.Length-1;i++)
        {
            float xGird = mCircle.xCircle + mCircle.mRadius * (float)System.Math.Cos(radian);
            float yGird = mCircle.yCircle + mCircle.mRadius * (float)System.Math.Sin(radian);
            vlinePoints[i] = new Vector3(xGird, yGird, ve3Point1.z);
            radian += segment;
        }
        // Takes Point3's x and y with Point1's z, matching the plane of the other vertices.
        vlinePoints[vlinePoints.Length - 1] = new Vector3(ve3Point3.x, ve3Point3.y, ve3Point1.z);

        renderer.SetWidth(width, width);
        renderer.SetVertexCount(vlinePoints.Length);
        for (int iPoint=0;iPoint< vlinePoints.Length;iPoint++)
        {
            renderer.SetPosition(iPoint, vlinePoints[iPoint]);
        }
        return vlinePoints;
    }

    /// <summary>
    /// 返回数组
    /// </summary>
    /// <param name="ve3Point1"></param>
    /// <param name="ve3Point2"></param>
    /// <param name="ve3Point3"></param>
    /// <returns></returns>
    public static Vector3[] DrawCircleCurves(Vector3 ve3Point1, Vector3 ve3Point2, Vector3 ve3Point3)
    {
        Vector2 vector2Point1 = ve3Point1;
        Vector2 vector2Point2 = ve3Point2;
        Vector2 vector2Point3 = ve3Point3;
        Circle mCircle = GetCircle(vector2Point1, vector2Point2, vector2Point3);
        float startRadian = GetCenterRadian(mCircle, vector2Point1);
        float endRadian = GetCenterRadian(mCircle, vector2Point3);

        // Same construction as the renderer overload, but each step covers ten times as much,
        // about 1.6 world units of arc.
        float segment = 10.0f / (mCircle.mRadius * Mathf.PI * 2);
        float radianLeft = GetCenterRadian(vector2Point3, vector2Point1);
        float radianRight = GetCenterRadian(vector2Point3, vector2Point2);
        float radianTime = radianLeft - radianRight;
        if ((radianTime < System.Math.PI && radianTime > 0) || (radianTime < -System.Math.PI))
        {
            segment = -segment;
            if (endRadian > startRadian)
            {
                endRadian -= (2 * Mathf.PI);
            }
        }

        if ((radianTime > -System.Math.PI && radianTime < 0) || (radianTime > System.Math.PI))
        {

            if (endRadian < startRadian)
            {
                endRadian += (2 * Mathf.PI);
            }
        }

        // With the larger step, a half circle of radius 1 gives π / (10/(2π)) ≈ 1.97, so 1 step
        // and just two vertices: Point1's position and Point3.
        int segments = (int)((endRadian - startRadian) / segment);
        Vector3[] vlinePoints = new Vector3[segments + 1];
        float radian = startRadian;
        for (int i = 0; i < vlinePoints.Length - 1; i++)
        {
            float xGird = mCircle.xCircle + mCircle.mRadius * (float)System.Math.Cos(radian);
            float yGird = mCircle.yCircle + mCircle.mRadius * (float)System.Math.Sin(radian);
            vlinePoints[i] = new Vector3(xGird, yGird, ve3Point1.z);
            radian += segment;
        }
        vlinePoints[vlinePoints.Length - 1] = new Vector3(ve3Point3.x, ve3Point3.y, ve3Point1.z);
        return vlinePoints;
    }

    /// <summary>
    /// Holds a circle's centre (xCircle, yCircle) and radius mRadius as filled in by GetCircle.
    /// </summary>
    public class Circle
    {
        public float xCircle;
        public float yCircle;
        public float mRadius;
    }

    /// <summary>
    /// 计算Catmull-Rom曲线坐标点
    /// </summary>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <param name="value3"></param>
    /// <param name="value4"></param>
    /// <param name="z"></param>
    /// <param name="amount"></param>
    private static Vector3 CatmullRom(Vector3 value1, Vector3 value2, Vector3 value3, Vector3 value4, float z, float amount)
    {
        // num2 and num are amount squared and cubed; the polynomial equals value2 at amount 0 and
        // value3 at amount 1, with value1 and value4 shaping the tangents at those ends.
        float num2 = amount * amount;
        float num = amount * num2;
        float x = 0.5f * ((((2f * value2.x) + ((-value1.x + value3.x) * amount)) + (((((2f * value1.x) - (5f * value2.x)) + (4f * value3.x)) - value4.x) * num2)) + ((((-value1.x + (3f * value2.x)) - (3f * value3.x)) + value4.x) * num));
        float y = 0.5f * ((((2f * value2.y) + ((-value1.y + value3.y) * amount)) + (((((2f * value1.y) - (5f * value2.y)) + (4f * value3.y)) - value4.y) * num2)) + ((((-value1.y + (3f * value2.y)) - (3f * value3.y)) + value4.y) * num));
        // Only x and y are interpolated; z arrives as a separate argument and is passed straight
        // through.
        float yz = z;
        return new Vector3(x, y, yz);
    }

    public static Vector3[] DrawCatmullRom(Vector3[] arrayPoints,int segments = 20)
    {
        // One start vertex plus segments samples per span: 3 points with the default 20 give 41
        // entries, and a single point gives just that point.
        Vector3[] vlinePoints = new Vector3[(arrayPoints.Length - 1) * segments + 1];
        vlinePoints[0] = arrayPoints[0];
        for (int i = 0; i < arrayPoints.Length - 1; i++) 
        {
            // On the first span there is no previous point, so the span's own start stands in for
            // it.
            Vector3 value1 = (i - 1 >= 0) ? arrayPoints[i - 1] : arrayPoints[i];
            Vector3 value2 = arrayPoints[i];
            Vector3 value3 = (i + 1 < arrayPoints.Length) ? arrayPoints[i + 1] : value2 + (value2 - value1);
            // Past the last point, the following neighbour is extrapolated by mirroring: value3 +
            // (value3 - value2).
            Vector3 value4 = (i + 2 < arrayPoints.Length) ? arrayPoints[i + 2] : value3 + (value3 - value2);
            for (int j = 1; j <= segments; j++)
            {
                // j starts at 1 so each span's start is not written twice, and at j = segments the
                // sample equals the next input point. Every sample takes the first point's z,
                // which flattens the spline into that plane.
                vlinePoints[i * segments + j] = CatmullRom(value1, value2, value3, value4, arrayPoints[0].z, (float)j / segments);
            }
        }
        return vlinePoints;
    }

    public static Vector3[] DrawCatmullRom(List<Vector3> listPoints, int segments = 20)
    {
        // List twin of the array version, with the same count, the same end handling and the same
        // flattening to the first point's z.
        Vector3[] vlinePoints = new Vector3[(listPoints.Count - 1) * segments + 1];
        vlinePoints[0] = listPoints[0];
        for (int i = 0; i < listPoints.Count - 1; i++)
        {
            Vector3 value1 = (i - 1 >= 0) ? listPoints[i - 1] : listPoints[i];
            Vector3 value2 = listPoints[i];
            Vector3 value3 = (i + 1 < listPoints.Count) ? listPoints[i + 1] : value2 + (value2 - value1);
            Vector3 value4 = (i + 2 < listPoints.Count) ? listPoints[i + 2] : value3 + (value3 - value2);
            for (int j = 1; j <= segments; j++)
            {
                vlinePoints[i * segments + j] = CatmullRom(value1, value2, value3, value4, listPoints[0].z, (float)j / segments);
            }
        }
        return vlinePoints;
    }

    /// <summary>
    /// 画线射线.
    /// LineRenderer.SetPositions()方式可以实现在一个面动画直接画出图形，如果多个点的Z轴不相同时为空间坐标系画直线
    /// DrawGraphics类绘制圆弧，绘制顶点坐标需要有三个绘制的直线，并且顶点坐标的Z轴需要统一，否则没有绘制的效果
    /// </summary>
    /// <param name="renderer"></param>LineRenderer对象
    /// <param name="vector3Points"></param>画线顶点数组
    /// <param name="width"></param>起始和结束统一线宽
    /// <returns></returns>            
    public static bool DrawLineRenderer(LineRenderer renderer, Vector3[] vector3Points, float width)
    {
        // Forwards with the same width at both ends.
        return DrawLineRenderer(renderer, vector3Points, width, width);
    }

    /// <summary>
    /// 画线射线.
    /// LineRenderer.SetPositions()方式可以实现在一个面动画直接画出图形，如果多个点的Z轴不相同时为空间坐标系画直线
    /// DrawGraphics类绘制圆弧，绘制顶点坐标需要有三个绘制的直线，并且顶点坐标的Z轴需要统一，否则没有绘制的效果
    /// </summary>
    /// <param name="renderer"></param>LineRenderer对象
    /// <param name="vector3Points"></param>画线顶点数组
    /// <param name="startWidth"></param>起始线宽
    /// <param name="endWidth"></param>结束线宽
    /// <returns></returns>            
    public static bool DrawLineRenderer(LineRenderer renderer, Vector3[] vector3Points,float startWidth,float endWidth)
    {
        // Only the renderer is checked; the points are written in order and replace the renderer's
        // previous vertex count.
        if (null == renderer)
        {
            return false;
        }
        renderer.SetWidth(startWidth, endWidth);
        renderer.SetVertexCount(vector3Points.Length);
        for (int iVertex = 0; iVertex < vector3Points.Length; iVertex++)
        {
            renderer.SetPosition(iVertex, vector3Points[iVertex]);
        }
        return true;
    }

    /// <summary>
    /// 画线射线.
    /// LineRenderer.SetPositions()方式可以实现在一个面动画直接画出图形，如果多个点的Z轴不相同时为空间坐标系画直线
    /// DrawGraphics类绘制圆弧，绘制顶点坐标需要有三个绘制的直线，并且顶点坐标的Z轴需要统一，否则没有绘制的效果
    /// </summary>
    /// <param name="renderer"></param>LineRenderer对象
    /// <param name="vector3Points"></param>画线顶点数组
    /// <param name="startColor"></param>起始颜色
    /// <param name="endColor"></param>结束颜色
    /// <param name="startWidth"></param>起始线宽
    /// <param name="endWidth"></param>结束线宽
    /// <returns></returns>            
    public static bool DrawLineRenderer(LineRenderer renderer,Vector3[] vector3Points, Color startColor, Color endColor, float startWidth,float endWidth)
    {
        if (null == renderer)
        {
            return false;
        }
        // Colours are set before width and points; startColor applies at the first vertex and
        // endColor at the last.
        renderer.SetColors(startColor,endColor);   
        renderer.SetWidth(startWidth, endWidth);
        renderer.SetVertexCount(vector3Points.Length);
        for (int iVertex = 0; iVertex < vector3Points.Length; iVertex++)
        {
            renderer.SetPosition(iVertex, vector3Points[iVertex]);
        }
        return true;
    }

}
