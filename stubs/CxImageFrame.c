/* Stand-in for the licence functions of CxImageFrame.dll that the program reaches through
   IsRegisteredFunction_2 and GetRegistrationInformationFunction_. No key is ever valid here:
   both always answer "not registered" (0) and hand back no registration data. */

int IsRegisteredFunction(const void *key, const void *hash)
{
    (void)key; (void)hash;
    return 0;
}

int GetRegistrationInformationFunction(void *key, void *name)
{
    (void)key; (void)name;
    return 0;
}
