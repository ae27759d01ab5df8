/*
 * Fades a fog cap's alpha with camera distance, using a per-object copy of a reference material.
 * Each Update uses the main camera, or testCamera when there is none, and creates the copy on the
 * renderer the first time it is needed. It then sets the copy's colour to the reference RGB with
 * the alpha read from the curve. The copy is destroyed with the component.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class PipeFogCapFader : MonoBehaviour 
{
    private MeshRenderer _meshRenderer;
    private Transform _thisTransform;

    public Material referenceMaterial;
    public AnimationCurve alphaCurve;
    public float maxDistance;
    public float minDistance;

    public Camera testCamera;

    private Material materialInstance;

    private MeshRenderer meshRenderer
    {
        get
        {
            // Uses Unity's object null check, so a destroyed renderer is fetched again.
            if (!_meshRenderer)
            {
                _meshRenderer = GetComponent<MeshRenderer>();
            }
            return _meshRenderer;
        }
    }

    private Transform thisTransform
    {
        get
        {
            if (!_thisTransform)
            {
                _thisTransform = transform;
            }
            return _thisTransform;
        }
    }


    private void OnDestroy()
    {
        if (materialInstance)
        {
            Destroy(materialInstance);
            materialInstance = null;
        }
    }


    private void OnDrawGizmos()
    {
        
    }

    private void Update()
    {
        if (alphaCurve == null) return;
        if (referenceMaterial == null) return;

        Vector3 lCameraPosition;
        if (Camera.main != null)

        {
            lCameraPosition = Camera.main.transform.position;
        }
        else if (testCamera != null)
        {
            lCameraPosition = testCamera.transform.position;
        }
        else
        {
            return;
        }

        if (materialInstance == null)
        {
            // Cloning keeps the shared reference material unchanged; fading writes only to this
            // copy.
            materialInstance = Instantiate(referenceMaterial);
            meshRenderer.material = materialInstance;
        }

        float lDistance = Vector3.Distance(lCameraPosition, thisTransform.position);

        // maxDistance maps to 0 and minDistance to 1. With max 50 and min 10, a distance of 30
        // gives (30 - 50) / (10 - 50) = 0.5; distances outside the range fall outside 0..1 and
        // take the curve's end values.
        float lNormalisedDistance = (lDistance - maxDistance)/(minDistance-maxDistance);
        float lAlpha = alphaCurve.Evaluate(lNormalisedDistance);

        materialInstance.color 
            = new Color(
                referenceMaterial.color.r
                , referenceMaterial.color.g
                , referenceMaterial.color.b
                , lAlpha);
    }
}
