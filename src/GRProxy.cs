// The runner's asset proxy (pets, mounts, level asset) is the same thing as PrefabProxy.
global using GRProxy = PrefabProxy;
