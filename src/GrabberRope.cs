/*
 * Builds a hanging chain of physics rope segments below this object when it starts, then hangs the
 * hand body from the bottom of the chain. Each segment is created from the prefab under this
 * object's parent and placed one segment length below the one before it. Each segment is tied to
 * the body above it by an angle-limited hinge and a zero-length distance joint; the first one is
 * tied to this object's own Rigidbody2D. The hand is then moved under the last segment, hinged to
 * it and given a sideways starting velocity. All of this happens once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrabberRope : MonoBehaviour
{
    public Rigidbody2D handRB;
    public GameObject ropeSegmentPrefab;

    private Rigidbody2D rb;
    private Transform _transform;
    private Transform handTransform;
    private List<Rigidbody2D> ropeRBs;

    private void Start()
    {
        ropeRBs = new List<Rigidbody2D>();

        _transform = transform;
        rb = GetComponent<Rigidbody2D>();

        handTransform = handRB.transform;

        float segmentLength = 80;
        // This is the number of segments and the loop bound, so the chain has 15 segments.
        float ropeLength = 15;

        float hingeAngle = 20;

        Vector2 topPos = _transform.GetComponent<RectTransform>().anchoredPosition;


        for (int i = 0; i < ropeLength; i++)
        {
            // Each segment sits one full length lower than the previous one: for i = 3, ypos = 80
            // * -3 = -240.
            float ypos = (segmentLength * -i);


            GameObject newSegment = Instantiate(ropeSegmentPrefab);
            // Passing false keeps local values, so the anchoredPosition set next is relative to
            // the same parent as this object and the topPos offset lines up.
            newSegment.transform.SetParent(_transform.parent, false);
            newSegment.GetComponent<RectTransform>().anchoredPosition = topPos + new Vector2(0, ypos);

            Rigidbody2D RB = newSegment.GetComponent<Rigidbody2D>();
            RB.mass = 1;
            RB.gravityScale = 15;
            ropeRBs.Add(RB);

            HingeJoint2D joint = newSegment.AddComponent<HingeJoint2D>();

            if (i == 0)
            {
                // The top segment hangs from this object's body, and auto-configure is off so the
                // connectedAnchor set below is used as given.
                joint.connectedBody = rb;
                joint.autoConfigureConnectedAnchor = false;
            }
            else
            {
                // With auto-configure on, Unity computes the connected anchor from where the
                // bodies sit now.
                joint.autoConfigureConnectedAnchor = true;
                // ropeRBs[i - 1] exists because the current segment was added at index i just
                // above.
                joint.connectedBody = ropeRBs[i - 1];
            }

            joint.connectedAnchor = new Vector2(0, -segmentLength * 0.5f);
            // The joint point sits half a segment (40 units) above the segment's origin.
            joint.anchor = new Vector2(0, segmentLength * 0.5f);

            joint.useLimits = true;
            // JointAngleLimits2D is a struct, so the copy must be written back to joint.limits or
            // the ±20 degree limits never take effect.
            JointAngleLimits2D limits = joint.limits;
            limits.min = -hingeAngle;
            limits.max = hingeAngle;
            joint.limits = limits;

            DistanceJoint2D distance = newSegment.AddComponent<DistanceJoint2D>();
            if (i == 0)
            {
                distance.connectedBody = rb;
                distance.autoConfigureConnectedAnchor = false;
            }
            else
            {
                distance.autoConfigureConnectedAnchor = true;
                distance.connectedBody = ropeRBs[i - 1];
            }

            distance.autoConfigureDistance = false;
            // A distance of zero pins the anchor to the connected body's anchor point, which holds
            // the chain together alongside the hinge.
            distance.distance = 0;
            distance.anchor = new Vector2(0, segmentLength * 0.5f);
        }

        // The hand starts one full segment length (80 units) below the last segment's position.
        handTransform.position = ropeRBs[ropeRBs.Count - 1].transform.position + new Vector3(0, -segmentLength, 0);
        // As the last sibling, the hand is drawn after the rope segments in UI order.
        handTransform.SetAsLastSibling();

        HingeJoint2D finalJoint = handTransform.gameObject.AddComponent<HingeJoint2D>();
        finalJoint.connectedBody = ropeRBs[ropeRBs.Count - 1];
        JointAngleLimits2D finalJointLimits = finalJoint.limits;
        finalJointLimits.min = -hingeAngle;
        finalJointLimits.max = hingeAngle;
        finalJoint.limits = finalJointLimits;
        finalJoint.useLimits = true;

        finalJoint.autoConfigureConnectedAnchor = false;
        finalJoint.connectedAnchor = new Vector2(0, -segmentLength * 0.5f);
        // The hand's anchor is a full segment length above its origin, not half as on the
        // segments.
        finalJoint.anchor = new Vector2(0, segmentLength);

        // A sideways starting velocity sets the rope swinging as soon as it is built.
        handRB.velocity = new Vector2(100, 0);
        handRB.mass = 1;
        handRB.drag = 2;
        handRB.gravityScale = 15;
    }
}
