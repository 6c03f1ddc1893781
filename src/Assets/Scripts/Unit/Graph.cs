/*
 * Turns a JSON array of {x, y} points into a piecewise-linear curve. evaluate interpolates between
 * neighbouring points, holds the end values outside their range, and yields 1 when there are no
 * points. The points must already be in ascending x order, because they are never sorted.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class Graph {
    List<Tuple<float, float>> list;

    public Graph(JObject json, string key){
        list = new List<Tuple<float, float>>();
        JToken token;
        if(json.TryGetValue(key, out token)){
            foreach(JObject o in json[key]){
                addPoint((float)o["x"], (float)o["y"]);
            }
        }
    }

    private void addPoint(float x, float y){
        list.Add(new Tuple<float, float>(x, y));
    }

    public float evaluate(float x){
        if(list.Count == 0){
            return 1;
        }
        if(list.Count == 1){
            return list[0]._2;
        }
        if(x < list[0]._1){
            return list[0]._2;
        }
        if(x > list[list.Count-1]._1){
            return list[list.Count -1]._2;
        }
        for(int i = 0; i < list.Count-1; i++){
            if(x >= list[i]._1 && x <= list[i+1]._1){
                // Linear interpolation within the bracketing segment. For points (0,10) and
                // (10,20) and x = 5: 10 + (20-10) * (5-0)/(10-0) = 15.
                return list[i]._2 + (list[i+1]._2 - list[i]._2) * ((x- list[i]._1)/(list[i+1]._1 - list[i]._1));
            }

        }

        return list[list.Count-1]._2;
    }



}
