using UnityEngine;

/// <summary>
/// Mutable pair whose public fields can be reassigned after construction.
/// </summary>
public class Pair<S, T> {
    public S first;    // 쌍의 첫 번째 원소를 보관하는 필드
    public T second;   // 쌍의 두 번째 원소를 보관한다
    public Pair() { }   // 두 원소를 디폴트 값으로 초기화한다.
    public Pair(S first, T second) {
        this.first = first; this.second = second;
    }
}
