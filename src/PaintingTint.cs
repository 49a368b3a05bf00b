using UnityEngine;

public class PaintingTint : MonoBehaviour {

	// Use this for initialization
	void Start () {

        // pick a colour
        // change its hue rotation
        Vector3 vect = new Vector3(Random.Range(0.0f, 360.0f), 0.5f, 0.95f);
        Color val = HSVtoRGB(vect);

        // set some values in the shader
        Material mat = GetComponent<Renderer>().materials[1];
        // Random.Range with integers excludes the upper bound, so _Channel is 0 or 1.
        mat.SetInt("_Channel", Random.Range(0, 2));
        mat.SetColor("_Color", val);

        // repeat for secondary colour
        vect = new Vector3(Random.Range(0.0f, 360.0f), 0.5f, 0.95f);
        val = HSVtoRGB(vect);
        mat.SetColor("_Color2", val);
	}

    Color HSVtoRGB(Vector3 hsv)
    {
        // converts a faux-hsv value to rgb space
        // hue range is 0-360 degrees, for some reason

        Vector3 result;
        // Each 60 degrees of hue is one sector; for example 150 gives f 2.5, sector 2 and fraction
        // 0.5.
        float f = hsv.x / 60.0f;
        int Hi = Mathf.FloorToInt(f);
        float n = f - Hi;
        float v, p, q, t;

        v = hsv.z;
        p = hsv.z * (1.0f - hsv.y);
        q = hsv.z * (1.0f - hsv.y * n);
        t = hsv.z * (1.0f - hsv.y * (1.0f - n));

        switch (Hi)
        {
            case 0:
                result = new Vector3(v, t, p);
                break;
            case 1:
                result = new Vector3(q, v, p);
                break;
            case 2:
                result = new Vector3(p, v, t);
                break;
            case 3:
                result = new Vector3(p, q, v);
                break;
            case 4:
                result = new Vector3(t, p, v);
                break;
            case 5:
                result = new Vector3(v, p, q);
                break;
            // A hue of exactly 360 gives sector 6 and lands here as a grey of brightness value.
            default:
                Debug.LogWarning("undefined colour");
                result = Vector3.one * hsv.z;
                break;
        }
        return new Color(result.x, result.y, result.z);
    }
}
