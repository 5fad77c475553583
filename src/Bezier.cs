using UnityEngine;

public class Bezier3 {

    private Vector3 a, x, y, z;

    public Bezier3( Vector3 a, Vector3 b, Vector3 c, Vector3 d ){
        this.a = a;
        // These are polynomial coefficients of the cubic, so GetPointAtTime is Horner evaluation:
        // a + x t + y t² + z t³.
        x = -3 * a + 3 * b;
        y = 3 * a - 6 * b + 3 * c;
        z = -a + 3 * b - 3 * c + d;
    }

    /// <param name="t">(0,1)</param>
    public Vector3 GetPointAtTime( float t ) {
        // Values of t outside 0..1 extrapolate beyond the end points.
        return a + (x + (y + z * t) * t) * t;
    }

}

public class Bezier2 {

	private Vector3 a, x, y;

	public Bezier2( Vector3 a, Vector3 b, Vector3 c ){
		this.a = a;
		x = -a - a + b + b;
		y =  a - b - b + c;
	}
	
	/// <param name="t">(0,1)</param>
	public Vector3 GetPointAtTime( float t ) {
		return a + (x + y * t) * t;
	}

	/// <summary>
	/// Approximates the arc length with 16 chords. The constant a is left out because it cancels in
	/// every difference, and prev starts at zero because that is the t = 0 point minus a. 1/16 is
	/// exact in binary, so t reaches 1.0.
	/// </summary>
	public float GetLength() {
		Vector3 prev, current;
		float length = 0.0f;

		prev = Vector3.zero;
		float segment = 1.0f / 16;

		for (float t = segment; t <= 1.0f; t += segment){
			current = (x + y * t) * t;
			length += (current - prev).magnitude;
			prev = current; 
		}
		return length;
	}

}
