/*
 * Predicts a ballistic path under Physics2D.gravity: the position after each time step from the
 * start (the start itself is not included), for at most maxTime seconds, ending once the path
 * has fallen back below the start's height.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PredictPosition
{
    public static List<Vector2> PlotTrajectoryAsVectorList(float _timeStep, Vector2 _start, Vector2 _velocity, float _maxTime)
    {
        List<Vector2> points = new List<Vector2>();
        Vector2 gravity = Physics2D.gravity;

        for (int i = 1; i * _timeStep <= _maxTime; i++)
        {
            float t = i * _timeStep;
            Vector2 pos = _start + _velocity * t + gravity * (0.5f * t * t);
            if (pos.y < _start.y)
            {
                break;
            }
            points.Add(pos);
        }

        return points;
    }
}
