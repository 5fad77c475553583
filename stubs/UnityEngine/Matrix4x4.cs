// Stands in for the Unity engine: UnityEngine.Matrix4x4.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        // Row-major 4x4; null is the identity.
        private readonly float[] m;

        private Matrix4x4(float[] m)
        {
            this.m = m;
        }

        public static Matrix4x4 identity { get { return new Matrix4x4(null); } }

        public float this[int row, int column]
        {
            // A matrix that was never built, default(Matrix4x4) included, reads as the identity
            // here, while in Unity a default Matrix4x4 is all zeros.
            get { return m == null ? (row == column ? 1f : 0f) : m[row * 4 + column]; }
        }

        // Translation, rotation and scale: scale first, then rotate, then move.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 ax = q * new Vector3(s.x, 0f, 0f);
            Vector3 ay = q * new Vector3(0f, s.y, 0f);
            Vector3 az = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4(new float[]
            {
                ax.x, ay.x, az.x, pos.x,
                ax.y, ay.y, az.y, pos.y,
                ax.z, ay.z, az.z, pos.z,
                0f, 0f, 0f, 1f,
            });
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
                this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
                this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] r = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    r[i * 4 + j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
                }
            }
            return new Matrix4x4(r);
        }
    }
}
